/*
 * Program-wide static settings shared between classes. effectSound gates effect playback in
 * AudioManagerScript, where 1 means on. The PlayerPrefs_ fields are key names, and VideoInfo reads
 * two of them for the favourite and download lists.
 */
using UnityEngine;
using DG.Tweening;
public class Exchange {
	public static int effectSound = 1;
	public static int bgSound = 1;
	public static GameObject visibleGO;
	public static Texture2D icon;
	public static string all2ToB="Exchange";
	public static int  currentPage = 1;
	public static string PlayerPrefs_main_json="online_json";
	public static string PlayerPrefs_page3_playlist="page3_playlist";
	public static string PlayerPrefs_page4_playlist="page4_playlist";
	public static string PlayerPrefs_downloadsuccess="page4_success";
	public static string PlayerPrefs_downloadshow="page4_show";
	public static string PlayerPrefs_restTime="rest_time";
	public static string roleNum=string.Empty;
}
