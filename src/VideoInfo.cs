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
	/// Escapes backslashes and quotes for a JSON string value.
	/// </summary>
	public static string escape(string s)
	{
		return s == null ? s : s.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}
	/// <summary>
	/// Builds JSON by concatenation, each field escaped.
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
		return "{\"title\":\""+escape(title)+"\",\"duration\":\""+escape(duration)+"\",\"iconUrl\":\""+escape(iconUrl)
				+"\",\"videoID\":\""+escape(videoUrl)+"\",\"iconName\":\""+escape(iconName)+"\",\"local\":\""+"/icon/"+escape(iconName)+".png"
					+"\",\"id\":\""+escape(id)+"\",\"favourite\":\""+favour+"\",\"downloadshow\":\""+condis+"\",\"shareUrl\":\""+escape(shareUrl)+"\"}";
	}
}
