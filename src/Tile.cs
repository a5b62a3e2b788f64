/*
 * A tile component that shows one video or an ad, with a title, a duration and an icon, and can
 * turn its data back into JSON. A set overload fills it and chooses a layout through setButton.
 * The icon loads lazily in OnBecameVisible through a NONE, LOADING, SUCCESS or FAIL state, and
 * FAIL retries the next time the tile becomes visible. Icons come from FilesDir/icon/<name>.png
 * when that file exists or the type is "bulidin"; otherwise they come from iconUrl and are then
 * cached there as PNG. Ad tiles receive their texture directly and report impressions and clicks
 * through ADControl.
 */
using UnityEngine;
using Ucss;
using TMPro;
using System.IO;

public class Tile : MonoBehaviour {
	public GameObject title;
	public GameObject duration;
	public GameObject defaultIcon;
	public GameObject icon;
	public GameObject buttonPlay;
	public GameObject buttonDel;
	public GameObject mask;

	public GameObject ad;

	public string iconUrl;

	private string type;
	public string videoID;
	public string name;
	private string shareUrl;
	private string titleStr;
	public string id = string.Empty;

	public int durationT;

	//page is AD
	private int adIndex;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// setButton must run before setTitle, because setTitle reads the title width that setButton
	/// assigns. durationS must parse as whole seconds: 125 gives m=2 and s=5, shown as "2:05".
	/// </summary>
	public void set(string titleS, string durationS, string iconUrl, string videoUrl, string name, string type, string id,string buttonType, string shareUrl){
		setButton (buttonType);
		setTitle (titleS);
		this.id = id;
		this.titleStr = titleS;
		this.name = name;
		this.iconUrl = iconUrl;
		this.type = type;
		this.videoID = videoUrl;
		this.shareUrl = shareUrl;

		durationT = int.Parse (durationS);
		int m = durationT / 60;
		int s = durationT % 60;

		duration.GetComponent<TextMeshPro> ().text = m + ":" + s.ToString ("d2");
	}

	public void set(VideoInfo vi, string buttonType){
		// iconName becomes the tile's name (the icon file name), and videoUrl becomes videoID.
		this.set(vi.title, vi.duration, vi.iconUrl, vi.videoUrl,vi.iconName,vi.type, vi.id, buttonType, vi.shareUrl);
	}

	/// <summary>
	/// The texture is supplied here and the state starts at SUCCESS, so OnBecameVisible never loads
	/// an icon and only reports an ad impression.
	/// </summary>
	public void set(string titleS, int index, Texture2D t2d, string buttonType){
		setButton (buttonType);
		setTitle (titleS);

		tt = TileType.AD;
		adIndex = index;

		ts = TileState.SUCCESS;
		loadIcon (t2d);
	}

	private void setTitle(string original){
		// 5.53 is the width setButton assigns for every layout except page1. Those tiles cut
		// titles of 10 or more characters to 8 plus "...", while a 9-character title stays whole.
		// Other widths use auto sizing instead.
		if (title.GetComponent<RectTransform>().sizeDelta.x == 5.53f) {
			if(original.Length >= 10){
				title.GetComponent<TextMeshPro>().text = original.Substring (0,8) + "...";
			}else{
				title.GetComponent<TextMeshPro>().text = original;
			}
		}else{
			title.GetComponent<TextMeshPro>().enableAutoSizing = true;
			title.GetComponent<TextMeshPro>().text = original;
		}
	}

	/// <summary>
	/// An unrecognised type changes nothing. page1 keeps the play button and the duration visible,
	/// and pageSearch moves every renderer to the "up2" sorting layer.
	/// </summary>
	private void setButton(string t){
		if(t.Equals("page1")){
			buttonDel.SetActive (false);
		}else if(t.Equals("page2")){
			buttonDel.SetActive (false);
			buttonPlay.SetActive (false);
			duration.SetActive (false);

			title.GetComponent<RectTransform>().sizeDelta = new Vector2 (5.53f, 0.82f);
		}else if(t.Equals("page3")){
			buttonDel.SetActive (false);
			buttonPlay.SetActive (false);
			duration.SetActive (false);
			
			GetComponent<tk2dSprite>().SetSprite("bodan");
			title.GetComponent<RectTransform>().sizeDelta = new Vector2 (5.53f, 0.82f);
		}else if(t.Equals("page4")){
			buttonDel.SetActive(false);
			buttonPlay.SetActive (false);
			duration.SetActive (false);
			
			title.GetComponent<RectTransform>().sizeDelta = new Vector2 (5.53f, 0.82f);
		}else if(t.Equals("pageSearch")){
			buttonDel.SetActive (false);
			buttonPlay.SetActive (false);
			duration.SetActive (false);
			
			GetComponent<MeshRenderer> ().sortingLayerName = "up2";
			defaultIcon.GetComponent<MeshRenderer> ().sortingLayerName = "up2";
			title.GetComponent<TextMeshPro> ().sortingLayerID = SortingLayer.NameToID ("up2");
			duration.GetComponent<TextMeshPro>().sortingLayerID = SortingLayer.NameToID ("up2");
			mask.GetComponent<MeshRenderer> ().sortingLayerName = "up2";
			icon.GetComponent<Canvas> ().sortingLayerName = "up2";
			
			title.GetComponent<RectTransform>().sizeDelta = new Vector2 (5.53f, 0.82f);
		}else if(t.Equals("ad")){
			buttonDel.SetActive (false);
			buttonPlay.SetActive (false);
			duration.SetActive (false);
			ad.SetActive (true);

			title.GetComponent<RectTransform>().sizeDelta = new Vector2 (5.53f, 0.82f);
		}
	}
	/// <summary>
	/// favourite is "1" when id is in page3_playlist, and downloadshow is "1" when id is in
	/// page4_playlist. duration is written in seconds, and local is built from name.
	/// </summary>
	public string toJson(){
		string favouriteStr = "0";
		string downloadStr = "0";

		string tmp = PlayerPrefs.GetString (Exchange.PlayerPrefs_page3_playlist, string.Empty);
		if (!tmp.Equals (string.Empty)) {
			string[] ss = tmp.Split ('_');
			for(int i = 1; i <= ss.Length; i++){
				if(id.Equals(ss[i-1])){
					favouriteStr = "1";
					break;
				}
			}
		}

		tmp = PlayerPrefs.GetString (Exchange.PlayerPrefs_page4_playlist, string.Empty);
		if (!tmp.Equals (string.Empty)) {
			string[] ss = tmp.Split ('_');
			for(int i = 1; i <= ss.Length; i++){
				if(id.Equals(ss[i-1])){
					downloadStr = "1";
					break;
				}
			}
		}

		return "{\"title\":" + "\"" + VideoInfo.escape (titleStr) + "\"" +
						",\"duration\":" + "\"" + durationT + "\"" +
						",\"iconUrl\":" + "\"" + VideoInfo.escape (iconUrl) + "\"" +	
						",\"videoID\":" + "\"" + VideoInfo.escape (videoID) + "\"" +
						",\"iconName\":" + "\"" + VideoInfo.escape (name) + "\"" +
						",\"local\":" + "\"" + "/icon/" + VideoInfo.escape (name) + ".png\"" +
						",\"id\":" + "\"" + VideoInfo.escape (id) + "\"" +
						",\"favourite\":" + "\"" + favouriteStr + "\"" +
						",\"downloadshow\":" + "\"" + downloadStr + "\"" +
						",\"shareUrl\":" + "\"" + VideoInfo.escape (shareUrl) + "\"" +
						"}";
	}

	public string getID(){
		return id;
	}

	public TileType getType(){
		return tt;
	}

	/// <summary>
	/// Also runs from OnDestroy. Unloading unused assets can be turned off through
	/// setUnloadUnusedAssets.
	/// </summary>
	public void destroy(){
		icon.GetComponent<UnityEngine.UI.RawImage> ().texture = null;
		if (isUnloadAsset) {
			Resources.UnloadUnusedAssets ();
		}
	}

	private bool isUnloadAsset = true;
	public void setUnloadUnusedAssets(bool unload){
		isUnloadAsset = unload;
	}


	private void setIcon(){
		string prefix = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			prefix = "file://";
		} else if (Application.platform == RuntimePlatform.WindowsEditor) {
			prefix = "file:///";
		}
		if (type.Equals ("bulidin")) {
			UCSS.HTTP.GetTexture (prefix + MainJson.getInstance ().FilesDir + "/icon/" + name + ".png", OnTextureLocal, OnHTTPError, OnHTTPTimeOut, 10);
		} else {
			if(File.Exists(MainJson.getInstance().FilesDir + "/icon/" + name + ".png")){
				UCSS.HTTP.GetTexture(prefix + MainJson.getInstance().FilesDir + "/icon/" + name + ".png",OnTextureLocal, OnHTTPError, OnHTTPTimeOut, 10);
			}else{
				UCSS.HTTP.GetTexture (iconUrl, OnTextureDownloaded, OnHTTPError, OnHTTPTimeOut, 10);
			}
		}
	}

	//本地图片事件
	private void OnTextureLocal(Texture texture, string transactionId) {
		//要显示的图片这就有了..
		ts = TileState.SUCCESS;
		loadIcon ((Texture2D)texture);
	}

	//远程图片事件.
	private void OnTextureDownloaded(Texture texture,string transactionId){
		ts = TileState.SUCCESS;
		//要显示的图片这就有了..
		
		string saveDir = MainJson.getInstance().FilesDir+"/icon";
		Directory.CreateDirectory(saveDir);
		byte[] encoded = ((Texture2D)texture).EncodeToPNG ();
		File.WriteAllBytes (saveDir + "/" + name+ ".png", encoded);
		loadIcon ((Texture2D)texture);	
	}

	//http的错误事件.
	void OnHTTPError (string error,string transactionId) {
		// FAIL lets the next OnBecameVisible retry.
		ts = TileState.FAIL;
	}
	// http超时处理的代理.
	void OnHTTPTimeOut(string transactionId) {
		ts = TileState.FAIL;
	}

	//展现icon
	private void loadIcon(Texture2D t){
		icon.GetComponent<UnityEngine.UI.RawImage>().texture = t;
		icon.SetActive (true);
		// The zero-length fade sets alpha to 0 at once; the second call then fades to 1 over 0.35
		// s, following the time scale.
		icon.GetComponent<UnityEngine.UI.RawImage>().CrossFadeAlpha (0, 0, true);
		icon.GetComponent<UnityEngine.UI.RawImage>().CrossFadeAlpha (1,0.35f,false);
		
	}

	private TileType tt;
	TileState ts = TileState.NONE;
	/// <summary>
	/// Visibility while LOADING is ignored, so only one icon request runs at a time.
	/// </summary>
	void OnBecameVisible() {
		if (this.gameObject.activeSelf) {
			if (ts == TileState.NONE) {
				ts = TileState.LOADING;
				setIcon ();
			} else if (ts == TileState.LOADING) {
				
			} else if (ts == TileState.FAIL) {
				ts = TileState.LOADING;
				setIcon ();
			} else if (ts == TileState.SUCCESS) {
				if (tt == TileType.AD) {
					showADReport();
				}
			}
		}
	}

	void OnDestroy() {
		destroy ();
	}

	public void showADReport(){
		if (tt == TileType.AD) {
			ADControl.getInstance ().showNativeAdReportInter (adIndex);
		}
	}

	public void clickADReport(){
		if (tt == TileType.AD) {
			ADControl.getInstance ().clickNativeAdReportInter (adIndex);
		}
	}
}
