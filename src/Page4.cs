/*
 * Shows the same two-column tile grid as Page3, but reads ids from the page4 playlist key and
 * rebuilds on ADControl's download events instead of favourite changes. Data arrives through
 * MainJson's Callback in onJsonCallBack, and the json field skips replies equal to the last one.
 * Deleting a tile reports the id through refleshDownloadShow. A separate delete-all button clears
 * every entry. Each refresh path calls clearData, empties json and calls GetJson, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;

public class Page4 : MonoBehaviour {

	public Color buttonDown;
	public GameObject tileInstantiate;
	public GameObject buttonDelete;
	public GameObject buttonDeleteAll;
	public GameObject down;
	public GameObject down2;

	/// <summary>
	/// Delete mode: controls the tile marks and what a tile click does.
	/// </summary>
	private bool isDel = false;
	private List<GameObject> listTile = new List<GameObject>();
	/// <summary>
	/// Last data string built from; emptying it forces the next reply to rebuild.
	/// </summary>
	private string json = string.Empty;

	// Use this for initialization
	void Start () {
		fetchData ();
	}

	private void fetchData(){
		// Scales the visible length once per component, in Start.
		GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength / UIadaptation.ScreenScale_Base9_16;

		MainJson.getInstance ().Callback += onJsonCallBack;
		MainJson.getInstance ().GetJson ();

		// Both download events lead to a full rebuild.
		ADControl.getInstance ().DownloadshowCallBack += onChangeDownloadshow;
		ADControl.getInstance ().DownloadsuccessCallBack += onChangeDownloadsuccess;
	}

	void OnDestroy () {
		// Removes every handler added in fetchData so the singletons drop this component.
		MainJson.getInstance ().Callback -= onJsonCallBack;
		ADControl.getInstance ().DownloadshowCallBack -= onChangeDownloadshow;
		ADControl.getInstance ().DownloadsuccessCallBack -= onChangeDownloadsuccess;
	}

	private void clearData(){
		GetComponent<tk2dUIScrollableArea> ().ContentLength = 0;

		if (listTile.Count > 0) {
			for (int i = 1; i <= listTile.Count; i++) {
				Destroy (listTile [i - 1]);
			}
		}

		listTile.Clear ();
	}

	private void onJsonCallBack(State s, string jsonData){
		if (jsonData != null) {
			// A null or unchanged reply keeps the existing tiles.
			if (!json.Equals (jsonData)) {

				if (!json.Equals (string.Empty)) {
					clearData ();
				}

				json = jsonData;

				float tileHeight = 3.44f;
				float paddingHeight = 0.3f;

				// '_'-separated ids; an empty value shows down2 and sets the content length to 0.
				string playlist = PlayerPrefs.GetString (Exchange.PlayerPrefs_page4_playlist, string.Empty);

				if (playlist.Equals (string.Empty)) {
					down.SetActive (false);
					down2.SetActive (true);

					GetComponent<tk2dUIScrollableArea> ().ContentLength = 0;
				} else {
					down.SetActive (true);
					down2.SetActive (false);

					string[] ids = playlist.Split ('_');

					for (int i = 1; i <= ids.Length; i++) {

						string id = ids [i - 1];

						GameObject o = Instantiate (tileInstantiate);
						o.transform.parent = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform;

						// Two tiles per row: i=5 is odd, so it goes left at row 5 - 1 - 2 = 2, y =
						// 5.57 - 2 × 3.74 = -1.91.
						if (i % 2 == 0) {
							o.transform.localPosition = new Vector3 (2.5f, 5.57f - (i - 1 - i / 2) * (tileHeight + paddingHeight), -0.5f);
						} else {
							o.transform.localPosition = new Vector3 (-2.5f, 5.57f - (i - 1 - i / 2) * (tileHeight + paddingHeight), -0.5f);
						}

						o.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);

						// Must follow the localScale assignment, since both press scales are taken
						// from it.
						o.GetComponent<tk2dUITweenItem> ().onDownScale = o.transform.localScale * 1.1f;
						o.GetComponent<tk2dUITweenItem> ().onUpScale = o.transform.localScale;

						o.GetComponent<Tile> ().set (MainJson.getInstance ().GetList () [id], "page4");

						// Rebuilt tiles pick up the current delete mode.
						if (isDel) {
							o.transform.Find ("del").gameObject.SetActive (true);
						}

						o.GetComponent<tk2dUIItem> ().OnClickUIItem += onClickTile;

						listTile.Add (o);
					}

					// 5 ids give 3 rows: 3 × 3.44 + 5 × 0.3 = 11.82.
					GetComponent<tk2dUIScrollableArea> ().ContentLength = (ids.Length / 2 + ids.Length % 2) * tileHeight + (ids.Length / 2 + ids.Length % 2 + 2) * paddingHeight;
				}
			}
		}
	}

	/// <summary>
	/// Toggles isDel, animating every tile's "del" mark and styling the "title" and "b1" siblings
	/// of the pressed button.
	/// </summary>
	private void onButtonDel(tk2dUIItem item){
		if (isDel) {
			if (listTile.Count > 0) {
				for (int i = 1; i <= listTile.Count; i++) {
					GameObject btn = listTile [i - 1].transform.Find ("del").gameObject;

					btn.transform.DOKill ();
					// The mark is deactivated in the completion callback, after the InBack shrink
					// ends.
					btn.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f).SetEase (Ease.InBack).OnComplete (delegate () {
						btn.SetActive (false);
					});
				}
			}

			isDel = false;

			item.transform.parent.Find ("title").GetComponent<TextMeshPro> ().color = Color.white;
			item.transform.parent.Find ("b1").GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
		} else {
			if (listTile.Count > 0) {
				for (int i = 1; i <= listTile.Count; i++) {
					GameObject btn = listTile [i - 1].transform.Find ("del").gameObject;
					// Reset to zero and activated before growing, so the OutBack tween starts from
					// nothing.
					btn.transform.localScale = Vector3.zero;
					btn.SetActive (true);

					btn.transform.DOKill ();
					btn.transform.DOScale (new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase (Ease.OutBack);
				}
			}

			isDel = true;

			item.transform.parent.Find ("title").GetComponent<TextMeshPro> ().color = buttonDown;
			item.transform.parent.Find ("b1").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (1);
		}
	}

	/// <summary>
	/// The label colour and the b2 animation change at once, and input stays locked for the 0.8 s Z
	/// tween. Only after it completes are the download entries cleared and the grid rebuilt.
	/// </summary>
	private void onButtonDelAll(tk2dUIItem item){
		item.transform.parent.Find ("title2").GetComponent<TextMeshPro> ().color = buttonDown;

		LockScreen.getInstance ().lockAll ();
		item.transform.DOLocalMoveZ (0f, 0.8f).OnComplete (delegate {
			item.transform.parent.Find ("b2").GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			item.transform.parent.Find ("title2").GetComponent<TextMeshPro> ().color = Color.white;

			LockScreen.getInstance ().unlockAll ();

			// A null id with false is passed for every entry, unlike a tile delete, which passes
			// one id.
			MainJson.getInstance ().refleshDownloadShow (null, false);

			clearData ();

			// Emptied after clearData so the following GetJson reply rebuilds the now-empty grid.
			json = string.Empty;
			MainJson.getInstance ().GetJson ();
		});
		item.transform.parent.Find ("b2").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (1);
	}

	private void onClickTile(tk2dUIItem item){
		if (isDel) {
			string id = item.gameObject.GetComponent<Tile> ().getID ();
			item.gameObject.GetComponent<Tile> ().destroy ();
			listTile.Remove (item.gameObject);
			Destroy (item.gameObject);

			// Reports the removed id with false to MainJson's download-show state.
			MainJson.getInstance ().refleshDownloadShow (id, false);

			//刷新列表
			float tileHeight = 3.44f;
			float paddingHeight = 0.3f;

			GetComponent<tk2dUIScrollableArea> ().ContentLength = 0;

			if (listTile.Count > 0) {

				down.SetActive (true);
				down2.SetActive (false);

				// Re-lays the remaining tiles in their new order so no gap stays.
				for (int i = 1; i <= listTile.Count; i++) {
					GameObject o = listTile [i - 1];
					o.transform.parent = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform;

					if (i % 2 == 0) {
						o.transform.localPosition = new Vector3 (2.5f, 5.57f - (i - 1 - i / 2) * (tileHeight + paddingHeight), -0.5f);
					} else {
						o.transform.localPosition = new Vector3 (-2.5f, 5.57f - (i - 1 - i / 2) * (tileHeight + paddingHeight), -0.5f);
					}
				}

				// Recomputed from the remaining count with the same rounded-up row formula.
				GetComponent<tk2dUIScrollableArea> ().ContentLength = (listTile.Count / 2 + listTile.Count % 2) * tileHeight + (listTile.Count / 2 + listTile.Count % 2 + 2) * paddingHeight;
			} else {
				// No tiles left: delete mode is turned off through the delete button, resetting
				// its visuals.
				onButtonDel (buttonDelete.GetComponent<tk2dUIItem> ());
				down.SetActive (false);
				down2.SetActive (true);
			}
		} else {
			string id = item.gameObject.GetComponent<Tile> ().getID ();

			// Outside delete mode, plays getRandomJson for the tile's id with a count of 5.
			string json = MainJson.getInstance ().getRandomJson (id, 5);
			ADControl.getInstance ().playVideo (json);
		}
	}

	/// <summary>
	/// id and show are unused; the grid is simply rebuilt.
	/// </summary>
	private void onChangeDownloadshow(string id, bool show){
		clearData ();

		json = string.Empty;
		MainJson.getInstance ().GetJson ();
	}

	/// <summary>
	/// Same rebuild as onChangeDownloadshow, triggered when a download succeeds.
	/// </summary>
	private void onChangeDownloadsuccess(string id){
		clearData ();

		json = string.Empty;
		MainJson.getInstance ().GetJson ();
	}

	/// <summary>
	/// Tweens the content back to y 0 with scrolling disabled and input locked until the tween
	/// ends.
	/// </summary>
	private void onClickHome(){
		LockScreen.getInstance ().lockAll ();

		GetComponent<tk2dUIScrollableArea> ().enabled = false;

		GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOKill ();
		GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 0.5f).OnComplete (delegate () {
			GetComponent<tk2dUIScrollableArea> ().enabled = true;

			LockScreen.getInstance ().unlockAll ();
		});
	}

	/// <summary>
	/// Ensures the page is left with delete mode off.
	/// </summary>
	private void onClose(){
		if (isDel) {
			onButtonDel (buttonDelete.GetComponent<tk2dUIItem> ());
		}
	}

	/// <summary>
	/// Empty receiver for the onOpen message.
	/// </summary>
	private void onOpen(){
	}

}
