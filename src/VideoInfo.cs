using UnityEngine;
using DG.Tweening;
public struct VideoInfo
{
	public  string  id;
	public  string  title;
	public  string  duration;
	public  string  iconUrl;
	public  string  iconName;
	public  string  videoUrl;
	public  string  type;
	public  string  extra;
	public  string  shareUrl;
	/// <summary>
	/// Builds JSON by concatenation with no escaping, so quotes or backslashes in the fields
	/// produce invalid JSON.
	/// </summary>
	public string toJson()
	{
		string favour = "0" ;
		string condis = "0" ;
		string playlistdata=PlayerPrefs.GetString(Exchange.PlayerPrefs_page3_playlist, string.Empty);
		if (!playlistdata.Equals(string.Empty))
		{
			// Playlists are stored as ids joined with '_'; ids containing '_' never match.
			string[] condata = playlistdata.Split(new char[] { '_' });
			for (int i = 1; i <= condata.Length; i++)
			{
				if (id.Equals(condata[i - 1]))
				{
					// "1" if the id is in the page3 playlist, otherwise "0"; downloadshow does the
					// same for page4.
					favour = "1";
					break;
				}
			}
		}
		playlistdata=PlayerPrefs.GetString(Exchange.PlayerPrefs_page4_playlist, string.Empty);
		if (!playlistdata.Equals(string.Empty))
		{
			string[] disdata = playlistdata.Split(new char[] { '_' });
			for (int i = 1; i <= disdata.Length; i++)
			{
				if (id.Equals(disdata[i - 1]))
				{
					condis = "1";
					break;
				}
			}
		}
		string newData="{\"title\":\""+title+"\",\"duration\":\""+duration+"\",\"iconUrl\":\""+iconUrl
				+"\",\"videoID\":\""+videoUrl+"\",\"iconName\":\""+iconName+"\",\"local\":\""+"/icon/"+iconName+".png"
					+"\",\"id\":\""+id+"\",\"favourite\":\""+favour+"\",\"downloadshow\":\""+condis+"\",\"shareUrl\":\""+shareUrl+"\"}";
		return newData;
	}
}
