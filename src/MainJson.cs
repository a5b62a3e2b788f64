/*
 * Loads the video catalogue JSON, keeps it as a dictionary of VideoInfo keyed by id, and keeps
 * favourite and download id lists in PlayerPrefs. init reads the first bundled local_vN resource
 * and then requests online.json from FilesDir. However that request ends, onLocalJsonDone picks
 * the online text if it is non-empty and the local text otherwise, reads its version, builds
 * videoList, sets state to SUCCESS and fires Callback. GetJson, GetHTTQQ and the random helpers
 * depend on that state or list, so FilesDir must be set before init. The PlayerPrefs lists are id
 * strings joined with '_', so ids must not contain '_'.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ucss;

public class MainJson{
	private static MainJson mj = new MainJson();
	/// <summary>
	/// Subscribers receive the current state and the chosen JSON text.
	/// </summary>
	public delegate void callback(State s, string str);

	public event callback Callback;

	private GameObject djControl;

	private MainJson downJsonInterface;

	/// <summary>
	/// Moves from NONE to LOADING in init, then to SUCCESS in onLocalJsonDone or OnJsonDownloaded.
	/// GetJson and GetHTTQQ do nothing before SUCCESS.
	/// </summary>
	private State state = State.NONE;

	private string onlineJson = string.Empty;
	private string localJson = string.Empty;
	
	/// <summary>
	/// Stays "1" until onLocalJsonDone stores the catalogue's version field. OnJsonDownloaded
	/// compares against it as an integer.
	/// </summary>
	private string localVersion = "1";
	
	private string filesdir = string.Empty;

	private Dictionary<string, VideoInfo> videoList = new Dictionary<string, VideoInfo>();

	private MainJson(){

	}

	public static MainJson getInstance(){
		return mj;
	}

	public void init(){
		state = State.LOADING;

		//读取本地
		//遍历出本地版本...
		int i = 1;
		// Probes local_v1, local_v2 and so on, and keeps the first one found. At least one such
		// resource must exist for this loop to end.
		while (true) {
			UnityEngine.Object jn = Resources.Load("local_v" + i);
			if(jn != null){
				localJson = (jn as TextAsset).text;
				break;
			}
			i++;
		}

		//读取线上修改的json
		string prefix = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			prefix = "file://";
		} else {
			prefix = "file:///";
		}
		// Error and timeout both clear onlineJson, so onLocalJsonDone falls back to localJson.
		// Every outcome ends in onLocalJsonDone.
		UCSS.HTTP.GetUTF8String (prefix + MainJson.getInstance().FilesDir + "/online.json", 
										(str,transactionId)=> {
											onlineJson = str;
											onLocalJsonDone();
										},
										(error,transactionId)=>{
											onlineJson = string.Empty;
											onLocalJsonDone();
										}, 
										(transactionId)=>{
											onlineJson = string.Empty;
											onLocalJsonDone();
										}, 5);
		
	}


	/// <summary>
	/// Re-emits the already loaded JSON through Callback, online text first, without reloading.
	/// Does nothing with no subscriber or before SUCCESS.
	/// </summary>
	public void	GetJson(){
		if (Callback != null && state == State.SUCCESS) {
			//状态是success就说明已经读取完所有json了, 这时候只要回调出去就可以了.
			if (!onlineJson.Equals (string.Empty)) {
				Callback(state,onlineJson);
			} else {
				Callback(state,localJson);
			}
		}
	}
	/// <summary>
	/// Parses the chosen JSON again on each call and returns the "qq" field as a string, or null
	/// before SUCCESS.
	/// </summary>
	public String GetHTTQQ (){
		if (state == State.SUCCESS) {
			//状态是success就说明已经读取完所有json了, 这时候只要回调出去就可以了.
			string str = string.Empty;
			if (!onlineJson.Equals(string.Empty)) {
				str = onlineJson;
			} else {
				str = localJson;
			}
			MyJson.JsonNode_Object n = MyJson.Parse (str) as MyJson.JsonNode_Object;
			IDictionary<string, MyJson.IJsonNode> dict = n.asDict ();
			return dict ["qq"].ToString ();
		} 
		return null;
	}
	
	/// <summary>
	/// Only on Android is the assigned value kept. Elsewhere any assignment stores
	/// Application.persistentDataPath instead, and the getter returns empty until the setter has
	/// run.
	/// </summary>
	public string FilesDir{
		get{ return this.filesdir;}
		set{
			if (Application.platform == RuntimePlatform.Android) {
				filesdir = value;
			} else {
				filesdir = Application.persistentDataPath;
			}
		}
	}

	public Dictionary<string, VideoInfo> GetList(){
		return videoList;
	}

	/// <summary>
	/// Returns id first (when non-empty), then random distinct keys other than id, drawn without
	/// replacement, until the list holds num entries. Example: keys a,b,c,d, id "b", num 3 gives
	/// [b, x, y]. Because n is tested with == after each increment, num at or below the starting
	/// count never stops early, and every other key is returned. Returns null when videoList is
	/// empty.
	/// </summary>
	private List<string> getRandomID(string id, int num){
		if (videoList.Count <= 0) {
			return null;
		}
		
		List<string> reList = new List<string> ();
		
		if (id != null && !id.Equals(string.Empty)) {
			reList.Add(id);
		}
		
		List<string> list = new List<string> ();
		int n = reList.Count;
		
		foreach (string str in videoList.Keys) {
			list.Add(str);
		}
		
		for (int i = 1; i <= videoList.Count; i++) {
			// Range with int bounds excludes the maximum, so tmp is 0..list.Count-1. One key is
			// removed per pass and there are as many passes as keys, so list is never empty when
			// indexed.
			int tmp = UnityEngine.Random.Range(1,list.Count + 1) - 1;
			string str = list[tmp];
			if( str.Equals(id) ){
			}else{
				reList.Add(str);
				n++;
				if(n == num){
					break;
				}
			}
			list.RemoveAt (tmp);
		}
		
		list.Clear ();
		list = null;
		return reList;
	}

	/// <summary>
	/// Appends every catalogue key to target in random order and returns that same list. With
	/// isContainTarget true, keys already in target are added again; with false, they are skipped.
	/// Returns null, leaving target untouched, when the catalogue is empty.
	/// </summary>
	public List<string> getRandomList(List<string> target, bool isContainTarget){
		if (videoList.Count <= 0) {
			return null;
		}
		
		List<string> list = new List<string> ();
		foreach (string str in videoList.Keys) {
			list.Add(str);
		}
		if (isContainTarget) {
			for(int i = 1; i <= videoList.Count; i++){
				int tmp = UnityEngine.Random.Range(1,list.Count + 1) - 1;
				string str = list[tmp];
				target.Add(str);
				list.RemoveAt(tmp);
			}
		} else {
			for(int i = 1; i <= videoList.Count; i++){
				int tmp = UnityEngine.Random.Range(1,list.Count + 1) - 1;
				string str = list[tmp];
				if(target != null && target.Contains(str)){
					
				}else{
					target.Add(str);
				}
				list.RemoveAt(tmp);
			}
		}
		
		list.Clear ();
		list = null;
		return target;
	}
	
	/// <summary>
	/// Wraps the toJson of each chosen VideoInfo, in getRandomID order, as {"playlist":[A,B]}.
	/// Returns null when no ids come back.
	/// </summary>
	public string getRandomJson(string id, int num){
		List<string> l = getRandomID (id, num);
		if (l != null && l.Count > 0) {
			string s = string.Empty;
			
			for (int i = 1; i <= l.Count; i++) {
				if(i == 1){
					s = "\"playlist\":[" + videoList[l[i-1]].toJson();
				}else{
					s = s + "," + videoList[l[i-1]].toJson();
				}
			}
			s = "{" + s + "]}";
			return s;
		}
		return null;
	}

	/// <summary>
	/// A null id clears the favourites. f true appends id if it is absent; f false rebuilds the
	/// string without id.
	/// </summary>
	public void refleshFavourite(string id, bool f){
		if (id == null) {
			PlayerPrefs.SetString(Exchange.PlayerPrefs_page3_playlist, string.Empty);
		} else {
			string tmp = PlayerPrefs.GetString (Exchange.PlayerPrefs_page3_playlist, string.Empty);
			if(tmp.Equals(string.Empty)){
				if(f){
					PlayerPrefs.SetString(Exchange.PlayerPrefs_page3_playlist, id);
				}
			}else{
				if(f){
					string re = string.Empty;
					string[] ss = tmp.Split('_');
					bool isHad = false;
					for(int i = 1; i <= ss.Length; i++){
						if(ss[i-1].Equals(id)){
							isHad = true;
							break;
						}
					}
					if(isHad){
						
					}else{
						re = tmp + "_" + id;
						PlayerPrefs.SetString(Exchange.PlayerPrefs_page3_playlist, re);
					}
				}else{
					string re = string.Empty;
					string[] ss = tmp.Split('_');
					for(int i = 1; i <= ss.Length; i++){
						if(ss[i-1].Equals(id)){
							continue;
						}
						re = re + ss[i-1] + "_";
					}
					
					// Drops the trailing separator left by the rebuild loop: removing b from
					// "a_b_c" gives "a_c_", which becomes "a_c". Removing the only id leaves an
					// empty string.
					if(re.Contains("_") && re.LastIndexOf("_") == re.Length - 1){
						re = re.Remove(re.Length - 1);
					}

					PlayerPrefs.SetString(Exchange.PlayerPrefs_page3_playlist, re);
				}
			}
		}
	}

	/// <summary>
	/// Adds id to the downloaded set, ignoring duplicates; a null id clears the set. There is no
	/// removal branch. page4 is recomputed afterwards.
	/// </summary>
	public void refleshDownloadSuccess(string id){
		if (id == null) {
			PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadsuccess, string.Empty);
		} else {
			string tmp = PlayerPrefs.GetString (Exchange.PlayerPrefs_downloadsuccess, string.Empty);
			if(tmp.Equals(string.Empty)){
				PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadsuccess, id);
			}else{
				string re = string.Empty;
				string[] ss = tmp.Split('_');
				bool isHad = false;
				for(int i = 1; i <= ss.Length; i++){
					if(ss[i-1].Equals(id)){
						isHad = true;
						break;
					}
				}
				if(isHad){
					
				}else{
					re = tmp + "_" + id;
					PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadsuccess, re);
				}
			}
		}
		refleshDownload ();
	}

	/// <summary>
	/// Same add and remove rules as refleshFavourite, applied to the downloadshow set, followed by
	/// recomputing page4.
	/// </summary>
	public void refleshDownloadShow(string id, bool s){
		if (id == null) {
			PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadshow, string.Empty);
		} else {
			string tmp = PlayerPrefs.GetString (Exchange.PlayerPrefs_downloadshow, string.Empty);
			if(tmp.Equals(string.Empty)){
				if(s){
					PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadshow, id);
				}
			}else{
				if(s){
					string re = string.Empty;
					string[] ss = tmp.Split('_');
					bool isHad = false;
					for(int i = 1; i <= ss.Length; i++){
						if(ss[i-1].Equals(id)){
							isHad = true;
							break;
						}
					}
					if(isHad){
						
					}else{
						re = tmp + "_" + id;
						PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadshow, re);
					}
				}else{
					string re = string.Empty;
					string[] ss = tmp.Split('_');
					for(int i = 1; i <= ss.Length; i++){
						if(ss[i-1].Equals(id)){
							continue;
						}
						re = re + ss[i-1] + "_";
					}
					
					if(re.Contains("_") && re.LastIndexOf("_") == re.Length - 1){
						re = re.Remove(re.Length - 1);
					}
					
					PlayerPrefs.SetString(Exchange.PlayerPrefs_downloadshow, re);
				}
			}
		}
		refleshDownload ();
	}
	
	/// <summary>
	/// page4 keeps the downloadshow ids that also appear in downloadsuccess, in downloadshow order.
	/// Example: show "a_b_c" and done "c_a" give "a_c". If either set is empty, page4 is empty.
	/// </summary>
	private void refleshDownload(){
		string s = PlayerPrefs.GetString (Exchange.PlayerPrefs_downloadsuccess, string.Empty);
		string ss = PlayerPrefs.GetString (Exchange.PlayerPrefs_downloadshow, string.Empty);
		if (ss.Equals (string.Empty) || s.Equals (string.Empty)) {
			PlayerPrefs.SetString(Exchange.PlayerPrefs_page4_playlist, string.Empty);
		} else {
			string re = string.Empty;
			string[] show = ss.Split('_');
			string[] done = s.Split('_');

			for(int i = 1; i <= show.Length; i++){
				string str = show[i-1];
				for(int j = 1; j <= done.Length; j++){
					if(done[j-1].Equals(str)){
						re = re + str + "_";
						break;
					}
				}
			}
			if (re.Contains ("_") && re.LastIndexOf ("_") == re.Length - 1) {
				re = re.Remove(re.Length - 1);
			}
			PlayerPrefs.SetString (Exchange.PlayerPrefs_page4_playlist, re);
		}
	}
	

	private void onLocalJsonDone(){
		//用哪个json?
		string str = string.Empty;
		if (onlineJson.Equals (string.Empty)) {
			str = localJson;
		} else {
			str = onlineJson;
		}
		//获取版本..
		MyJson.JsonNode_Object n = MyJson.Parse (str) as MyJson.JsonNode_Object;
		IDictionary<string, MyJson.IJsonNode> dict = n.asDict ();
		localVersion = dict["version"].ToString();
		dict.Clear ();
		dict = null;
		
		n.Clear ();
		n = null;
		
		creatList (str);
		state = State.SUCCESS;
		
		if (Callback != null) {
			Callback(state, str);
		}
	}
	
	
	/// <summary>
	/// Compares the online version with localVersion as integers; int.Parse throws on non-numeric
	/// text. Only a newer version is written to FilesDir/online.json, adopted, turned into the list
	/// and sent to Callback. Otherwise state becomes SUCCESS with no callback.
	/// </summary>
	private void OnJsonDownloaded(string str,string transactionId){
		//线上的版本是多少
		MyJson.JsonNode_Object n = MyJson.Parse (str) as MyJson.JsonNode_Object;
		IDictionary<string, MyJson.IJsonNode> dict = n.asDict ();
		string version = dict["version"].ToString();
		
		if (int.Parse(version) > int.Parse(localVersion)) {// > local
			Debug.Log ("online " + version + "> local " + localVersion);
			
			//下载线上的json到本地
			FileInfo f = new FileInfo (MainJson.getInstance ().FilesDir + "/online.json");
			
			// CreateText overwrites any existing file, and WriteLine adds a newline after the
			// JSON.
			StreamWriter sw = f.CreateText ();
			sw.WriteLine(str);
			sw.Close();
			sw.Dispose();
			
			onlineJson = str;
			//然后拿这个json出来用...
			
			
			creatList (onlineJson);
			
			state = State.SUCCESS;

			if(Callback != null){
				Callback(state, onlineJson);
			}
		} else {// <=
			Debug.Log("online " + version + "<= local " + localVersion);
			state = State.SUCCESS;
		}
	}
	
	
	private void OnHTTPError (string error,string transactionId) {
		
	}
	void OnHTTPTimeOut(string transactionId) {
		
	}

	/// <summary>
	/// Rebuilds videoList from the "set" array. Every entry must carry all eight fields read below.
	/// </summary>
	private void creatList(string str){
		videoList.Clear ();

		MyJson.JsonNode_Object n = MyJson.Parse (str) as MyJson.JsonNode_Object;
		IDictionary<string, MyJson.IJsonNode> dict = n.asDict ();

		IList<MyJson.IJsonNode> plist = n["set"].AsList();
		for(int i = 1; i <= plist.Count; i++){
			IDictionary<string, MyJson.IJsonNode> info = plist[i-1].asDict();
			VideoInfo vi = new VideoInfo();
			vi.id = info["id"].ToString();
			vi.title = info["title"].ToString();
			vi.type = info["type"].ToString();
			vi.videoUrl = info["videoUrl"].ToString();
			vi.iconUrl = info["iconUrl"].ToString();
			vi.iconName = info["iconName"].ToString();
			vi.duration = info["duration"].ToString();
			vi.shareUrl = info["shareUrl"].ToString();
			
			// Dictionary.Add throws on a duplicate id.
			videoList.Add(vi.id,vi);
		}
		
		dict.Clear ();
		dict = null;
		
		n.Clear ();
		n = null;
	}
}
