/*
 * Shows a vertically scrolling list of video tiles built from JSON that MainJson delivers through
 * a callback, with pull-down refresh and pull-up loading of more tiles. Start subscribes to the
 * callback and requests the JSON. onJsonCallBack builds the first batch of tiles from an id list.
 * OnFingerUp starts either a refresh, which clears the tiles and requests the JSON again, or a
 * load-more, which appends the next batch through createLoadingData. isLoading and isScroll, set
 * by the touch handlers, gate tile taps and the home button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;


public class Page1 : MonoBehaviour
{
		public GameObject loadingUp;
		public GameObject loadingDown;
		public GameObject buttonHome;
		public GameObject tileInstantiate;


		/// <summary>
		/// Tile objects in creation order; clearData destroys them and empties the list.
		/// </summary>
		private List<GameObject> listTile = new List<GameObject> ();
		/// <summary>
		/// Text of the last applied JSON; empty means nothing is applied yet, or a refresh has
		/// reset it.
		/// </summary>
		private string json = string.Empty;
		/// <summary>
		/// Number of tiles created so far; each new tile's position and the content length are
		/// computed from it.
		/// </summary>
		private int currentMaxNum;
		/// <summary>
		/// Batch size: each build or load-more adds this many tiles.
		/// </summary>
		private int tileMaxNum = 8;
		private bool isFirstShow = true;
		private bool isLoading;
		/// <summary>
		/// Ordered tile ids; tile n uses entry n-1, so the list must hold at least currentMaxNum +
		/// tileMaxNum ids.
		/// </summary>
		private List<string> currentList;
		private bool isScroll;

		private void Start ()
		{
				fetchData ();
		}

		private void fetchData ()
		{
				// Divides the stored value in place, so it must run only once; Start is its only
				// caller.
				GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.ScreenScale_Base9_16;
				// Removed again in OnDestroy so the shared MainJson instance stops calling this
				// component once it is destroyed.
				MainJson.getInstance ().Callback += onJsonCallBack;
				MainJson.getInstance ().GetJson ();

				//loading anim
				loadingUp.transform.Find ("l1").DOLocalRotate (new Vector3 (0, 0, -60), 1).SetLoops (-1, LoopType.Yoyo);
				// A loop count of -1 with Yoyo swings each piece back and forth with no end.
				loadingUp.transform.Find ("l2").DOLocalRotate (new Vector3 (0, 0, -16), 0.7f).SetLoops (-1, LoopType.Yoyo);
				loadingDown.transform.Find ("l1").DOLocalRotate (new Vector3 (0, 0, -60), 1).SetLoops (-1, LoopType.Yoyo);
				loadingDown.transform.Find ("l2").DOLocalRotate (new Vector3 (0, 0, -16), 0.7f).SetLoops (-1, LoopType.Yoyo);

		}

		private void OnDestroy ()
		{
				MainJson.getInstance ().Callback -= onJsonCallBack;
		}

		private void clearData (bool unloadUnusedAssets)
		{
				GetComponent<tk2dUIScrollableArea> ().ContentLength = 0;
				if (listTile.Count > 0) {
						// Each tile is told whether to unload unused assets before it is
						// destroyed.
						for (int i = 1; i <= listTile.Count; i++) {
								listTile [i - 1].GetComponent<Tile> ().setUnloadUnusedAssets (unloadUnusedAssets);
								Destroy (listTile [i - 1]);
						}
				}
				listTile.Clear ();
				currentList.Clear ();
				// After this, currentList is null until onJsonCallBack assigns a new list.
				currentList = null;
				currentMaxNum = 0;

		}

		private void createLoadingData (float y)
		{
				float tileHeight = 7.568f;
				float detailHeight = 0.4f;
				// Extends the id list when it is too short for the next batch, e.g. 8 shown + 8
				// more > 10 ids.
				if (currentMaxNum + tileMaxNum > currentList.Count) {
						currentList = MainJson.getInstance ().getRandomList (currentList, true);
				}
				// Continues the numbering, so with 8 tiles shown this builds tiles 9–16. Tile 9
				// sits at y = 3.7 − 8 × 7.968 = −60.044.
				for (int i = currentMaxNum + 1; i <= currentMaxNum + tileMaxNum; i++) {

						string id = currentList [i - 1];
						GameObject TileObject = Instantiate (tileInstantiate);
						TileObject.name = id;
						TileObject.transform.parent = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform;
						TileObject.transform.localPosition = new Vector3 (0f, 3.7f - (i - 1) * (tileHeight + detailHeight), -0.5f);
						TileObject.transform.localScale = new Vector3 (1.1f, 1.1f, 1);
						TileObject.GetComponent<tk2dUITweenItem> ().onDownScale = TileObject.transform.localScale * 1.1f;
						TileObject.GetComponent<Tile> ().set (MainJson.getInstance ().GetList () [id], "page1");
						TileObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onClickTile;
						listTile.Add (TileObject);
				}
				currentMaxNum += tileMaxNum;
				// With 16 tiles: 16 × 7.568 + 17 × 0.4 + 0.3 = 128.188.
				GetComponent<tk2dUIScrollableArea> ().ContentLength = currentMaxNum * tileHeight + (currentMaxNum + 1) * detailHeight + 0.3f;
				GetComponent<tk2dUIScrollableArea> ().enabled = true;
				// Puts the lower spinner 3 units above the slot the next tile would take.
				loadingDown.transform.localPosition = new Vector3 (0, 3.7f - (currentMaxNum - 1 + 1) * (tileHeight + detailHeight) + 3, 0);
				// Restores the container to the scroll position it was animated to, so the view
				// does not jump when ContentLength grows.
				GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition = new Vector3 (0f, y, 0);
		}

		private void create ()
		{

		}

		private void onJsonCallBack (State s, string jsonData)
		{
				// Null data or text identical to the applied JSON is ignored, so a repeated
				// callback does not rebuild the list.
				if (jsonData != null && !json.Equals (jsonData)) {

						GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOKill ();
						// After a refresh, json is already empty and clearData has already run, so
						// it is skipped here.
						if (!json.Equals (string.Empty)) {
								clearData (true);
						}
						json = jsonData;

						float tileHeight = 7.568f;
						float detailHeight = 0.4f;
						MyJson.JsonNode_Object jsonNode = MyJson.Parse (jsonData) as MyJson.JsonNode_Object;

						// The JSON must hold a "page1" object with a "tile" entry.
						IDictionary<string,MyJson.IJsonNode> jsonDic = jsonNode ["page1"].asDict ();
						string tileStr = jsonDic ["tile"].ToString ();
				
						// On first show, a non-empty tile string such as "a_b_c" gives [a, b, c],
						// which is passed with false. Otherwise an empty list is passed with true.
						if (isFirstShow) {
								if (tileStr.Equals (string.Empty)) {
										currentList = new List<string> ();
										currentList = MainJson.getInstance ().getRandomList (currentList, true);
								} else {
										string[] strs = tileStr.Split ('_');
										currentList = new List<string> ();
										for (int j = 1; j <= strs.Length; j++) {
												currentList.Add (strs [j - 1]);
										}
										currentList = MainJson.getInstance ().getRandomList (currentList, false);
								}
						} else {
								currentList = new List<string> ();
								currentList = MainJson.getInstance ().getRandomList (currentList, true);
						}
						// Every id used here must be a key of MainJson's GetList. Tile 1 sits at y
						// 3.7 and tile 2 at 3.7 − 7.968 = −4.268.
						for (int i = 1; i <= tileMaxNum; i++) {
								currentMaxNum++;

								string id = currentList [i - 1];
								GameObject TileObject = Instantiate (tileInstantiate);
								TileObject.name = id;
								TileObject.transform.parent = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform;
								TileObject.transform.localPosition = new Vector3 (0f, 3.7f - (i - 1) * (tileHeight + detailHeight), -0.5f);
								TileObject.transform.localScale = new Vector3 (1.1f, 1.1f, 1);
								TileObject.GetComponent<tk2dUITweenItem> ().onDownScale = TileObject.transform.localScale * 1.1f;
								TileObject.GetComponent<Tile> ().set (MainJson.getInstance ().GetList () [id], "page1");
								TileObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onClickTile;
								listTile.Add (TileObject);
						}
						// For 8 tiles: 8 × 7.568 + 9 × 0.4 + 0.3 = 64.444.
						GetComponent<tk2dUIScrollableArea> ().ContentLength = currentMaxNum * tileHeight + (currentMaxNum + 1) * detailHeight + 0.3f;
						GetComponent<tk2dUIScrollableArea> ().enabled = true;
						loadingDown.transform.localPosition = new Vector3 (0, 3.7f - (currentMaxNum - 1 + 1) * (tileHeight + detailHeight) + 3, 0);

						// After a refresh, the content starts at the pulled-down offset and slides
						// back to 0 while input is locked. Unused assets are unloaded 0.2 s after
						// it lands.
						if (!isFirstShow) {

								LockScreen.getInstance ().lockAll ();
								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition = new Vector3 (0f, -2.15f);
								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 0.25f).OnComplete (() => {
										LockScreen.getInstance ().unlockAll ();
										Invoke ("UnloadUnusedAssets", 0.2f);
								});

						}

				}
		}

		private void onScroll ()
		{
				isScroll = true;
				// Overscrolling 5 units past the top or the bottom limit simulates a click on this
				// object's own item.
				if (GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y <= -5) {
						GetComponent<tk2dUIItem> ().SimulateClick ();
				} else if (GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y >= 5 + GetComponent<tk2dUIScrollableArea> ().ContentLength - GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength) {
						GetComponent<tk2dUIItem> ().SimulateClick ();
				}
		}

		public void OnFingerDown (tk2dUIItem finger)
		{
				// Each new touch clears the scroll flag; a tile tap is honoured only if no scroll
				// happened since the finger went down. The loading flag is cleared when a load ends.
				isScroll = false;
		}

		public void OnFingerUp (tk2dUIItem finger)
		{
				if (GetComponent<tk2dUIScrollableArea> ().enabled) {
						// Releasing with the content pulled down by at least 1 unit starts a
						// refresh.
						if (GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y <= -1) {
								isLoading = true;
								GetComponent<tk2dUIScrollableArea> ().enabled = false;
								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOKill ();
								// Slides to −2.15 at 20 units per second. A 0.5 s tween to the
								// same y then holds it there before the reset.
								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (-2.15f, 20).SetSpeedBased (true).OnComplete (() => {
										GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (-2.15f, 0.5f).OnComplete (() => {
												// Tiles are not told to unload assets here; the
												// unload runs after the rebuild in onJsonCallBack.
												clearData (false);
												if (isFirstShow) {
														isFirstShow = false;
												}
												// Emptying json makes the next callback pass the
												// comparison even if the same text comes back.
												json = string.Empty;
												MainJson.getInstance ().GetJson ();
												isLoading = false;
										});
								});
								// Returning keeps the load-more check below from also running on
								// this release.
								return;
						}
				}
				if (GetComponent<tk2dUIScrollableArea> ().enabled) {
						// Releasing 1.6 units past the bottom scroll limit loads more tiles.
						if (GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y >= 1.6f + GetComponent<tk2dUIScrollableArea> ().ContentLength - GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength) {
								isLoading = true;
								GetComponent<tk2dUIScrollableArea> ().enabled = false;

								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOKill ();
								// This is 2.1 past the current bottom limit. createLoadingData
								// restores the container to it after the content grows.
								float y = GetComponent<tk2dUIScrollableArea> ().ContentLength - GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength + 2.1f;
								GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (y, 20).SetSpeedBased (true).OnComplete (() => {
										// A 0.5 s Z-scale tween separates the slide from the build
										// of the next batch.
										GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOScaleZ (1, 0.5f).OnComplete (() => {
												isLoading = false;
												createLoadingData (y);
										});
								});
						}
				}
		}

		private void onClickTile (tk2dUIItem item)
		{
				// Taps are ignored if the finger scrolled after touching down, or while a refresh
				// or load-more animation runs.
				if (isScroll) {
						return;
				}
				if (isLoading) {
						return;
				}
				string id = item.gameObject.GetComponent<Tile> ().getID ();
				// Builds a playlist from the tapped tile's id and the number 5, then hands it to
				// ADControl to play.
				string playlist = MainJson.getInstance ().getRandomJson (id, 5);
				ADControl.getInstance ().playVideo (playlist);

		}

		private void onClickHome ()
		{
				// Forwards to the overload with the home button's own item.
				onClickHome (buttonHome.GetComponent<tk2dUIItem> ());
		}

		private void onClickHome (tk2dUIItem item)
		{
				if (isLoading) {
						return;
				}
				LockScreen.getInstance ().lockAll ();
				GetComponent<tk2dUIScrollableArea> ().enabled = false;
				GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOKill ();

				// Scrolls back to the top over 0.5 s with scrolling and input disabled, then
				// re-enables both.
				GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 0.5f).OnComplete (() => {
						GetComponent<tk2dUIScrollableArea> ().enabled = true;
						LockScreen.getInstance ().unlockAll ();
				});
		}
		private void onClose ()
		{
		}

		private void onOpen ()
		{
		}

		/// <summary>
		/// Called by name through Invoke in onJsonCallBack, so that string must match this method's
		/// name.
		/// </summary>
		private void UnloadUnusedAssets ()
		{
				Resources.UnloadUnusedAssets ();
		}








}
