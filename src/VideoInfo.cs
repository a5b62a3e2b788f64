/*
 * Holds one video's metadata and turns it into a JSON object. It adds favourite and downloadshow
 * flags, each "1" when the id appears in the PlayerPrefs page3 or page4 playlist and "0"
 * otherwise.
 */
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
		// A null value is returned as is, and the concatenation in toJson turns it into an empty
		// string.
		return s == null ? s : s.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}
	/// <summary>
	/// Builds JSON by concatenation, each field escaped.
	/// </summary>
	public string toJson()
	{
		string favour = "0" ;
		string download = "0" ;
		string playlistdata=PlayerPrefs.GetString(Exchange.PlayerPrefs_page3_playlist, string.Empty);
		if (!playlistdata.Equals(string.Empty))
		{
			// Each list is ids joined by underscores, and matching is exact, so in "5_12_7" the id
			// 12 matches but 1 does not.
			string[] favouriteIds = playlistdata.Split(new char[] { '_' });
			for (int i = 1; i <= favouriteIds.Length; i++)
			{
				if (id.Equals(favouriteIds[i - 1]))
				{
					favour = "1";
					break;
				}
			}
		}
		playlistdata=PlayerPrefs.GetString(Exchange.PlayerPrefs_page4_playlist, string.Empty);
		if (!playlistdata.Equals(string.Empty))
		{
			string[] downloadIds = playlistdata.Split(new char[] { '_' });
			for (int i = 1; i <= downloadIds.Length; i++)
			{
				if (id.Equals(downloadIds[i - 1]))
				{
					download = "1";
					break;
				}
			}
		}
		return "{\"title\":\""+escape(title)+"\",\"duration\":\""+escape(duration)+"\",\"iconUrl\":\""+escape(iconUrl)
				+"\",\"videoID\":\""+escape(videoUrl)+"\",\"iconName\":\""+escape(iconName)+"\",\"local\":\""+"/icon/"+escape(iconName)+".png"
					+"\",\"id\":\""+escape(id)+"\",\"favourite\":\""+favour+"\",\"downloadshow\":\""+download+"\",\"shareUrl\":\""+escape(shareUrl)+"\"}";
	}
}
