/*
 * Runs a four-page screen with a tab row. Exchange.currentPage is 1-based, while the pages and
 * buttons arrays are 0-based. A tab press sends onClose to the old page, parks that page
 * off-screen, then activates the new page, sends it onOpen, and calls onTitle to sync the tab
 * animations and title text. The left button, the right button and Escape open the info, search
 * and exit panels. Each panel reports back through a string callback, and on "close" keyMonitor
 * input is handed back to this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;

public class PanelHome : MonoBehaviour {

	public GameObject panelExitInstantiate;
	public GameObject panelSearchInstantiate;
	public GameObject panelInfoInstantiate;

	public GameObject title;

	public GameObject[] pages;
	public GameObject[] buttons;

	public GameObject buttonLeft;
	public GameObject buttonRight;

	public GameObject up;
	public GameObject down;

	public Color buttonDownColor;

	/// <summary>
	/// Set back to false only by waitExit, two seconds after it starts.
	/// </summary>
	private bool isExit = false;

	// Use this for initialization
	void Start () {
		init ();
	}

	private void onKeyCode(KeyCode kc){
		// Escape opens the exit panel; other keys do nothing.
		if (kc == KeyCode.Escape) {
			onButtonExit ();	
		}
	}

	private void onReady(){
		ADControl.getInstance ().initNative();
		ADControl.getInstance ().initNativeInter();

		// The info panel opens if either the sex or the age preference is empty, and key input
		// comes back here only once it reports "close".
		if (PlayerPrefs.GetString ("sex", string.Empty).Equals(string.Empty) || PlayerPrefs.GetString ("age", string.Empty).Equals(string.Empty)) {
			GameObject panelInfo = Instantiate (panelInfoInstantiate);
			panelInfo.GetComponent<PanelInfo> ().initDelegate ("firstStart", delegate (string paras) {
				// Every panel callback clears ADControl.IsShow before checking paras.
				ADControl.getInstance().IsShow = false;
				if (paras.Equals ("close")) {
					keyMonitor.getInstance ().CurrentReceiver = gameObject;
					Destroy (panelInfo);
				}
			});
		} else {
			keyMonitor.getInstance ().CurrentReceiver = gameObject;
		}
	}

	private void init(){
		// Forces the anchor's transform update before its children move, so they keep their
		// anchored world positions under pages[2] and pages[3].
		down.GetComponent<tk2dCameraAnchor> ().ForceUpdateTransform ();
		down.transform.Find ("down_p3").parent = pages [2].transform;
		down.transform.Find ("down_p4").parent = pages [3].transform;

		down.transform.Find ("down2_p3").parent = pages [2].transform;
		down.transform.Find ("down2_p4").parent = pages [3].transform;

		// Page n is pages[n - 1].
		pages [Exchange.currentPage - 1].SetActive (true);

		onTitle ();

		// The event is static, so OnDestroy must remove this handler.
		Lean.Touch.LeanTouch.OnFingerTap += FingerTap;
	}

	void OnDestroy () {
		Lean.Touch.LeanTouch.OnFingerTap -= FingerTap;
	}

	private void onButtonDown(tk2dUIItem item){
		// Gets the tab number from the button name: "b3" gives 3. Replace strips every 'b', so any
		// other name makes int.Parse throw.
		int currentPage = int.Parse (item.gameObject.name.Replace ("b", string.Empty));

		if(currentPage == Exchange.currentPage){
			return;
		}else{
			pages [Exchange.currentPage - 1].SendMessage ("onClose");
			// The old page stays active and is only moved to x -300.
			pages [Exchange.currentPage - 1].transform.localPosition = new Vector3 (-300.0f, -9.6f, -1.0f);

			Exchange.currentPage = currentPage;
			pages [Exchange.currentPage - 1].transform.localPosition = new Vector3 (0f, -9.6f, -1.0f);
			pages [Exchange.currentPage - 1].SetActive (true);
			pages [Exchange.currentPage - 1].SendMessage ("onOpen");

			onTitle ();
		}
	}

	private void onButtonLeft(tk2dUIItem item){
		// Input stays locked and the button tinted until the info panel reports "close".
		LockScreen.getInstance ().lockAll ();
		buttonLeft.GetComponent<tk2dSprite> ().color = buttonDownColor;

		GameObject panelInfo = Instantiate (panelInfoInstantiate);
		panelInfo.GetComponent<PanelInfo> ().initDelegate ("button", delegate (string paras) {
			ADControl.getInstance().IsShow = false;
			if (paras.Equals ("close")) {
				LockScreen.getInstance ().unlockAll ();
				buttonLeft.GetComponent<tk2dSprite> ().color = Color.white;

				keyMonitor.getInstance ().CurrentReceiver = gameObject;
				Destroy (panelInfo);
			}
		});
	}

	private void onButtonRight(tk2dUIItem item){
		LockScreen.getInstance ().lockAll ();
		buttonRight.GetComponent<tk2dSprite> ().color = buttonDownColor;

		GameObject panelSearch = Instantiate (panelSearchInstantiate);
		panelSearch.GetComponent<PanelSearch> ().initDelegate ("button",delegate (string paras) {
			ADControl.getInstance().IsShow = false;
			if (paras.Equals ("close")) {
				LockScreen.getInstance ().unlockAll ();
				buttonRight.GetComponent<tk2dSprite> ().color = Color.white;

				keyMonitor.getInstance ().CurrentReceiver = gameObject;
				Destroy (panelSearch);
			}
		});
	}

	private void onButtonExit(){
		GameObject panelExit = Instantiate (panelExitInstantiate);
		// The callback handles "close", "quit" and "image<id>": "image12" plays
		// getRandomJson("12", 5).
		panelExit.GetComponent<PanelExit> ().initDelegate ("tuichu",delegate (string paras) {
			ADControl.getInstance().IsShow = false;
			if (paras.Equals ("close")) {
				keyMonitor.getInstance ().CurrentReceiver = gameObject;
				Destroy (panelExit);
			} else if (paras.Equals ("quit")) {
				ADControl.getInstance ().Destroy ();

				Application.Quit ();
			}else if(paras.StartsWith("image")){
				keyMonitor.getInstance ().CurrentReceiver = gameObject;
				Destroy (panelExit);

				string id = paras.Replace("image",string.Empty);

				string json = MainJson.getInstance().getRandomJson(id,5);
				ADControl.getInstance().playVideo(json);
			}
		});
	}

	private void onTitle(){
		// The current tab plays from frame 1 while the other three reset.
		buttons [Exchange.currentPage - 1].GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (1);

		if (Exchange.currentPage == 1) {
			buttons [1].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [2].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [3].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();

			title.GetComponent<TextMeshPro> ().text = "推荐";
		}else if (Exchange.currentPage == 2) {
			buttons [0].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [2].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [3].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();

			title.GetComponent<TextMeshPro> ().text = "分类";
		}else if (Exchange.currentPage == 3) {
			buttons [0].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [1].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [3].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();

			title.GetComponent<TextMeshPro> ().text = "播单";
		}else if (Exchange.currentPage == 4) {
			buttons [0].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [1].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
			buttons [2].GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();

			title.GetComponent<TextMeshPro> ().text = "下载";
		}
	}

	private void FingerTap(Lean.Touch.LeanFinger finger){
		// Only double taps are handled.
		if (finger.TapCount == 2) {
			//得到屏幕点处的射线
			Ray ray = finger.GetRay ();	
	
			//声明一个光线碰撞结构体
			RaycastHit hit;

			//通过摄像机向射线发射的方向投射一条射线     

			if (Physics.Raycast (ray, out hit)) {
				GameObject go = hit.collider.gameObject;

				// A double tap on a collider tagged "title" tells the current page to scroll home.
				if (go.tag == "title") {
					pages [Exchange.currentPage - 1].SendMessage ("onClickHome");
				}
			}
		}
	}

	/// <summary>
	/// Shows a toast, then clears isExit after 2 seconds.
	/// </summary>
	IEnumerator waitExit(){
		AndroidControl.Toast ("再按一次返回键退出");
		yield return new WaitForSeconds (2f);

		isExit = false;
	}

}
