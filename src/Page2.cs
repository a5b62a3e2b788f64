/*
 * Builds and drives a vertically scrolling page of category rows, each a horizontally scrolling
 * strip of tiles, plus one extra row filled with native ads. Start creates the hidden ad row
 * first, then subscribes to the JSON source, finger events and the ad callback. Each changed JSON
 * payload tears down the old rows and lays out one row per "classN" entry, leaving the ad row in
 * the slot after the last one. Per press, the first decisive gesture chooses whether the page or
 * the rows scroll, and the scroll-running handlers snap a row to a tile boundary with a
 * speed-based DOTween move. Tile clicks are ignored once anything scrolled during the press;
 * otherwise they report an ad click or start a playlist.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Page2 : MonoBehaviour
{
    public GameObject tileInstantiate;
    public GameObject classInstantiate;
    /// <summary>
    /// Single ad row, created once in onCreateADClass and reused; it is repositioned and shown or
    /// hidden rather than destroyed.
    /// </summary>
    private GameObject adClass;
    /// <summary>
    /// True once the first gesture of the current press has chosen an axis; cleared on finger up.
    /// </summary>
    private bool isSetTouch = false;
    /// <summary>
    /// Set by any onScroll during the current press and cleared on finger down; while set, tile
    /// clicks do nothing.
    /// </summary>
    private bool isScroll = false;
    /// <summary>
    /// Snap flag for the ad row, playing the role listClassBool plays for category rows.
    /// </summary>
    private bool isSetScrollAD = false;
    /// <summary>
    /// Distance between neighbouring tile origins, 4.41 + 0.3 = 4.71; set only when a JSON payload
    /// is laid out.
    /// </summary>
    private float tileBlockLength;
    private List<GameObject> listClass = new List<GameObject>();
    /// <summary>
    /// Per-row flag marking that a snap has already started during the current press, keyed by each
    /// row's scroll area, ad row included.
    /// </summary>
    private Dictionary<tk2dUIScrollableArea, bool> listClassBool = new Dictionary<tk2dUIScrollableArea, bool>();
    /// <summary>
    /// Last payload applied; an identical payload is skipped.
    /// </summary>
    private string json = string.Empty;
    private Vector2 touch = new Vector2(0, 0);
    /// <summary>
    /// Timestamp of the last ad batch handled, used to skip repeated SHOW or LOADING callbacks.
    /// </summary>
    private string adTimeStamp = string.Empty;

    private void Start()
    {
        onCreateADClass();
        fetchData();
    }

    private void fetchData()
    {
        // Runs once from Start; dividing again would shrink the visible length a second time.
        GetComponent<tk2dUIScrollableArea>().VisibleAreaLength /= UIadaptation.ScreenScale_Base9_16;
        // Subscribing before GetJson means a result delivered during that call still reaches
        // onJsonCallBack.
        MainJson.getInstance().Callback += onJsonCallBack;
        MainJson.getInstance().GetJson();
        // These handlers are removed in OnDestroy.
        Lean.Touch.LeanTouch.OnGesture += OnGesture;
        Lean.Touch.LeanTouch.OnFingerDown += OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp += OnFingerUp;
        // Registers onInterNativeCallBack for ad state changes; OnDestroy unregisters it.
        ADControl.getInstance().showNativeDelegateInter(onInterNativeCallBack, false);
    }

    private void OnDestroy()
    {
        MainJson.getInstance().Callback -= onJsonCallBack;
        Lean.Touch.LeanTouch.OnGesture -= OnGesture;
        Lean.Touch.LeanTouch.OnFingerDown -= OnFingerDown;
        Lean.Touch.LeanTouch.OnFingerUp -= OnFingerUp;
        ADControl.getInstance().closeNativeDelegateInter(onInterNativeCallBack);
    }

    /// <summary>
    /// Undoes the per-row subscriptions made in onJsonCallBack, destroys the rows and returns the
    /// ad row to the top slot.
    /// </summary>
    private void clearData()
    {
        GetComponent<tk2dUIScrollableArea>().ContentLength = 0;
        if (listClass.Count > 0)
        {
            for (int i = 1; i <= listClass.Count; i++)
            {
                listClass[i - 1].GetComponent<tk2dUIItem>().OnDownUIItem -= onDownClass;
                listClass[i - 1].GetComponent<tk2dUIScrollableArea>().OnScroll -= onScroll;
                listClass[i - 1].GetComponent<tk2dUIScrollableArea>().OnScrollRunning -= onScrollRunning;

                Destroy(listClass[i - 1]);
            }
        }
        // Clearing both collections matters because onJsonCallBack adds to listClassBool with Add,
        // which throws on a key already present.
        listClass.Clear();

        if (listClassBool.Count > 0)
        {
            listClassBool.Clear();
        }

        float height = 4.8f;
        float paddingHeight = 0.2f;

        // The zero multiplier places the ad row in the first slot, y = 5.22.
        adClass.transform.localPosition = new Vector3(0, 5.22f - 0 * (height + paddingHeight), -0.5f);
        // The ad snap handler is re-added only when a later SHOW carries at least two ads.
        adClass.GetComponent<tk2dUIScrollableArea>().OnScrollRunning -= onScrollRunningAD;
    }

    /// <summary>
    /// Null and unchanged payloads are ignored; a new payload replacing an earlier one first clears
    /// the old rows.
    /// </summary>
    private void onJsonCallBack(State s, string jsonData)
    {
        if (jsonData != null)
        {
            if (!json.Equals(jsonData))
            {
                if (!json.Equals(string.Empty))
                {
                    clearData();
                }

                json = jsonData;
                float height = 4.8f;
                float tileWidth = 4.41f;
                float paddingHeight = 0.2f;
                float paddingWidth = 0.3f;
                tileBlockLength = tileWidth + paddingWidth;



                // Expects a top-level object with a "page2" object holding keys class1, class2 and
                // so on.
                var node = MyJson.Parse(jsonData) as MyJson.JsonNode_Object;
                var nodeDict = node["page2"].asDict();
                int n = 0;
                // No upper bound: the loop stops at the first missing key, so with class1, class2
                // and class4 only two rows are built.
                for (int i = 1; ; i++)
                {
                    if (nodeDict.ContainsKey("class" + i))
                    {
                        var nodeClassDict = nodeDict["class" + i].asDict();
                        n++;
                        string title = nodeClassDict["name"].ToString();
                        string tilesString = nodeClassDict["tile"].ToString();
                        // For example "a_b_c" gives three tile IDs, each looked up in MainJson's
                        // list below.
                        string[] tilesSplit = tilesString.Split('_');

                        //generate Class.
                        GameObject tempClass = Instantiate(classInstantiate);
                        tempClass.transform.parent = GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
                        tempClass.GetComponent<tk2dUIScrollableArea>().OnScroll += onScroll;
                        tempClass.GetComponent<tk2dUIItem>().OnDownUIItem += onDownClass;
                        // Row i sits at y = 5.22 - (i - 1) * 5.0; the third row is at -4.78.
                        tempClass.transform.localPosition = new Vector3(0, 5.22f - (i - 1) * (height + paddingHeight), -0.5f);
                        tempClass.transform.Find("title").GetComponent<TMPro.TextMeshPro>().text = title;
                        listClass.Add(tempClass);
                        listClassBool.Add(tempClass.GetComponent<tk2dUIScrollableArea>(), false);
                        for (int j = 1; j <= tilesSplit.Length; j++)
                        {
                            string tileID = tilesSplit[j - 1];
                            GameObject tempTile = Instantiate(tileInstantiate);
                            tempTile.transform.parent = tempClass.GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
                            tempTile.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                            tempTile.GetComponent<tk2dUITweenItem>().onDownScale = tempTile.transform.localScale * 1.1f;
                            tempTile.GetComponent<tk2dUITweenItem>().onUpScale = tempTile.transform.localScale;
                            // Tile j sits at x = -2.49 + (j - 1) * 4.71; the third tile is at
                            // 6.93.
                            tempTile.transform.localPosition = new Vector3(-2.49f + (j - 1) * (tileWidth + paddingWidth), -0.4f, 0);
                            tempTile.GetComponent<Tile>().set(MainJson.getInstance().GetList()[tileID], "page2");
                            tempTile.GetComponent<tk2dUIItem>().OnClickUIItem += onClickTile;
                        }

                        // With four tiles the length is 3 * 4.41 + 2 * 0.3 = 13.83; minus the
                        // visible 4.41 that leaves 9.42, exactly two tile steps, so every snap
                        // target is a whole tile. Rows with fewer than three tiles get no length
                        // and no snap handler.
                        if (tilesSplit.Length >= 3)
                        {
                            tempClass.GetComponent<tk2dUIScrollableArea>().OnScrollRunning += onScrollRunning;
                            tempClass.GetComponent<tk2dUIScrollableArea>().ContentLength = ((tilesSplit.Length - 1) * tileWidth) + ((tilesSplit.Length - 2) * paddingWidth);
                        }
                        else
                        {
                            tempClass.GetComponent<tk2dUIScrollableArea>().ContentLength = 0;
                        }
                        tempClass.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = tileWidth;
                    }
                    else
                    {
                        // Reached at the first missing key, so the ad row takes slot i, just below
                        // the last category.
                        listClassBool.Add(adClass.GetComponent<tk2dUIScrollableArea>(), false);
                        adClass.transform.localPosition = new Vector3(0, 5.22f - (i - 1) * (height + paddingHeight), -0.5f);
                        break;
                    }
                }
                // The page content length fits n rows of 4.8 plus n + 2 paddings of 0.2. With 3
                // categories this is 3 * 4.8 + 5 * 0.2 = 15.4. An ad row still shown counts as
                // one more row.
                if (adClass.activeSelf)
                {
                    n++;
                }
                GetComponent<tk2dUIScrollableArea>().ContentLength = (n * height) + ((n + 2) * paddingHeight);
            }
        }
    }

    /// <summary>
    /// Builds the ad row from the category prefab, hidden at the top slot until ads arrive.
    /// </summary>
    private void onCreateADClass()
    {
        float height = 4.8f;
        float paddingHeight = 0.2f;

        adClass = Instantiate(classInstantiate);
        adClass.transform.parent = GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
        adClass.transform.localPosition = new Vector3(0, 5.22f - 0 * (height + paddingHeight), -0.5f);
        // The title is a fixed text set once here.
        adClass.transform.Find("title").GetComponent<TMPro.TextMeshPro>().text = "广告推广";
        adClass.GetComponent<tk2dUIScrollableArea>().ContentLength = 0;
        adClass.SetActive(false);

        // Only the scroll and press handlers are attached here; the snap handler waits for a SHOW
        // with two or more ads.
        adClass.GetComponent<tk2dUIScrollableArea>().OnScroll += onScroll;
        adClass.GetComponent<tk2dUIItem>().OnDownUIItem += onDownClass;
    }

    /// <summary>
    /// Acts on SHOW and LOADING only when the timestamp differs from the stored one; FAILED is
    /// always handled.
    /// </summary>
    private void onInterNativeCallBack(ADSTATE ads, List<NativeInfoBlock> nibs, string adTimeStamp)
    {
        if (ads == ADSTATE.SHOW && !this.adTimeStamp.Equals(adTimeStamp))
        {
            float height = 4.8f;
            float tileWidth = 4.41f;
            float paddingHeight = 0.2f;
            float paddingWidth = 0.3f;

            Transform tempTransform = adClass.GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
            if (tempTransform.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs.
                for (int i = 0; i < tempTransform.childCount; i++)
                {
                    Destroy(tempTransform.GetChild(i).gameObject);
                }
            }
            if (nibs != null && nibs.Count > 0)
            {
                // The timestamp is stored only when ads are present, so a SHOW with an empty list
                // is handled again if repeated.
                this.adTimeStamp = adTimeStamp;
                for (int i = 1; i <= nibs.Count; i++)
                {
                    GameObject tempTile = Instantiate(tileInstantiate);
                    tempTile.transform.parent = tempTransform;
                    tempTile.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                    tempTile.GetComponent<tk2dUITweenItem>().onDownScale = tempTile.transform.localScale * 1.1f;
                    tempTile.GetComponent<tk2dUITweenItem>().onUpScale = tempTile.transform.localScale;
                    // Same layout as category tiles: ad tile i sits at x = -2.49 + (i - 1) * 4.71.
                    tempTile.transform.localPosition = new Vector3(-2.49f + (i - 1) * (tileWidth + paddingWidth), -0.4f, 0);
                    tempTile.GetComponent<Tile>().set(nibs[i - 1].title, nibs[i - 1].index, nibs[i - 1].image, "ad");
                    tempTile.GetComponent<tk2dUIItem>().OnClickUIItem += onClickTile;
                }
                // The ad row needs two ads for horizontal scrolling, while category rows need
                // three tiles.
                if (nibs.Count >= 2)
                {
                    // Removed first so that SHOWs with new timestamps do not add it twice.
                    adClass.GetComponent<tk2dUIScrollableArea>().OnScrollRunning -= onScrollRunningAD;
                    adClass.GetComponent<tk2dUIScrollableArea>().OnScrollRunning += onScrollRunningAD;
                    adClass.GetComponent<tk2dUIScrollableArea>().ContentLength = ((nibs.Count - 1) * tileWidth) + ((nibs.Count - 2) * paddingWidth);
                }
                else
                {
                    adClass.GetComponent<tk2dUIScrollableArea>().ContentLength = 0;
                }
                adClass.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = tileWidth;
                adClass.SetActive(true);
                // Counts the ad row as one more row; with three categories this is 4 * 4.8 + 6 *
                // 0.2 = 20.4.
                GetComponent<tk2dUIScrollableArea>().ContentLength = ((listClass.Count + 1) * height) + ((listClass.Count + 1 + 2) * paddingHeight);
                // Returns the ad strip to its start without raising scroll events.
                adClass.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            }
            else
            {
                // An empty or missing ad list hides the row and shrinks the page back to the
                // category rows alone.
                adClass.GetComponent<tk2dUIScrollableArea>().ContentLength = 0;
                adClass.SetActive(false);
                GetComponent<tk2dUIScrollableArea>().ContentLength = (listClass.Count * height) + ((listClass.Count + 2) * paddingHeight);
                adClass.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            }
        }
        else if (ads == ADSTATE.LOADING && !this.adTimeStamp.Equals(adTimeStamp))
        {
            // A new loading batch hides the old ads until its SHOW arrives.
            this.adTimeStamp = adTimeStamp;
            float height = 4.8f;
            float paddingHeight = 0.2f;
            adClass.SetActive(false);
            GetComponent<tk2dUIScrollableArea>().ContentLength = (listClass.Count * height) + ((listClass.Count + 2) * paddingHeight);
        }
        else if (ads == ADSTATE.FAILED)
        {
            // Resets the stored timestamp after a failure.
            this.adTimeStamp = string.Empty;
            float height = 4.8f;
            float paddingHeight = 0.2f;
            adClass.SetActive(false);
            GetComponent<tk2dUIScrollableArea>().ContentLength = (listClass.Count * height) + ((listClass.Count + 2) * paddingHeight);
        }
    }

    /// <summary>
    /// Only the first gesture that has a dominant axis counts; later gestures in the same press
    /// zero the delta.
    /// </summary>
    public void OnGesture(List<Lean.Touch.LeanFinger> fingers)
    {
        if (isSetTouch)
        {
            touch = Vector2.zero;
        }
        else
        {
            touch = Lean.Touch.LeanGesture.GetScreenDelta(fingers);
            // Horizontal movement freezes the page and frees the rows; equal components, including
            // a zero delta, decide nothing and the next gesture tries again.
            if (Mathf.Abs(touch.x) > Mathf.Abs(touch.y))
            {
                isSetTouch = true;
                GetComponent<tk2dUIScrollableArea>().enabled = false;
                for (int i = 1; i <= listClass.Count; i++)
                {
                    listClass[i - 1].GetComponent<tk2dUIScrollableArea>().enabled = true;
                }
                adClass.GetComponent<tk2dUIScrollableArea>().enabled = true;
            }
            else if (Mathf.Abs(touch.x) < Mathf.Abs(touch.y))
            {
                // Vertical movement simulates a click on every row and leaves the page free to
                // scroll.
                isSetTouch = true;
                for (int i = 1; i <= listClass.Count; i++)
                {
                    listClass[i - 1].GetComponent<tk2dUIItem>().SimulateClick();
                }
                adClass.GetComponent<tk2dUIItem>().SimulateClick();
                GetComponent<tk2dUIScrollableArea>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Every press starts unlocked: all scroll areas are enabled and every snap flag is cleared, so
    /// each release can snap once.
    /// </summary>
    public void OnFingerDown(Lean.Touch.LeanFinger finger)
    {
        isScroll = false;

        GetComponent<tk2dUIScrollableArea>().enabled = true;
        for (int i = 1; i <= listClass.Count; i++)
        {
            listClass[i - 1].GetComponent<tk2dUIScrollableArea>().enabled = true;
            listClassBool[listClass[i - 1].GetComponent<tk2dUIScrollableArea>()] = false;
        }
        adClass.GetComponent<tk2dUIScrollableArea>().enabled = true;
        isSetScrollAD = false;
    }

    /// <summary>
    /// Lets the next press choose its axis again.
    /// </summary>
    public void OnFingerUp(Lean.Touch.LeanFinger finger)
    {
        isSetTouch = false;
    }

    /// <summary>
    /// Stops any snap tween still moving a row as soon as it is pressed.
    /// </summary>
    private void onDownClass(tk2dUIItem item)
    {
        item.gameObject.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOKill();
    }

    /// <summary>
    /// A press that scrolled anything is not a click.
    /// </summary>
    private void onClickTile(tk2dUIItem item)
    {
        if (isScroll)
        {
            return;
        }
        // Ad tiles only report the click; other tiles pass their ID and 5 to getRandomJson and
        // play the returned playlist.
        if (item.gameObject.GetComponent<Tile>().getType() == TileType.AD)
        {
            item.gameObject.GetComponent<Tile>().clickADReport();
        }
        else
        {
            string id = item.gameObject.GetComponent<Tile>().getID();

            string playlist = MainJson.getInstance().getRandomJson(id, 5);
            ADControl.getInstance().playVideo(playlist);
        }
    }

    /// <summary>
    /// Screens are locked while the page content eases back to y = 0 over 0.5 seconds; scrolling
    /// and the lock are restored on completion.
    /// </summary>
    private void onClickHome()
    {
        LockScreen.getInstance().lockAll();
        GetComponent<tk2dUIScrollableArea>().enabled = false;
        // Killing first keeps an older tween from fighting the new move.
        GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOKill();
        GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 0.5f).OnComplete(delegate ()
        {
            GetComponent<tk2dUIScrollableArea>().enabled = true;
            LockScreen.getInstance().unlockAll();
        });
    }

    /// <summary>
    /// Runs for the page and for every row, but clamps position only for the page.
    /// </summary>
    private void onScroll(tk2dUIScrollableArea t)
    {
        isScroll = true;
        if (t.gameObject.name.Equals("page2"))
        {
            // Keeps the page content within 0 to ContentLength - VisibleAreaLength.
            if (t.contentContainer.transform.localPosition.y < 0)
            {
                t.contentContainer.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (t.contentContainer.transform.localPosition.y > t.ContentLength - t.VisibleAreaLength)
            {
                t.contentContainer.transform.localPosition = new Vector3(0, t.ContentLength - t.VisibleAreaLength, 0);
            }
        }
    }

    /// <summary>
    /// Asks ADControl to refresh the native ads.
    /// </summary>
    private void onClose()
    {
        ADControl.getInstance().refleshNativeInter();
    }

    private void onOpen()
    {

    }

    /// <summary>
    /// Snaps a row to a tile boundary once per press when its scroll slows down, using
    /// listClassBool to avoid starting a second snap.
    /// </summary>
    private void onScrollRunning(tk2dUIScrollableArea t, float speed, bool swipe)
    {
        if (swipe)
        {
            // Swipes snap only when the axis was not just being chosen and the speed has fallen to
            // 0.2 or less.
            if (!listClassBool[t] && !isSetTouch && Mathf.Abs(speed) <= 0.2f)
            {
                t.contentContainer.transform.DOKill();
                listClassBool[t] = true;
                // Past either end the flag is still set but no snap starts, leaving the overshoot
                // to the scroll area.
                if (t.contentContainer.transform.localPosition.x > 0 || t.contentContainer.transform.localPosition.x < t.VisibleAreaLength - t.ContentLength)
                {
                    return;
                }
                // Nearest boundary index; for x = -6.0, -6.0 / 4.71 rounds to -1.
                int i = Mathf.RoundToInt(t.contentContainer.transform.localPosition.x / tileBlockLength);
                t.stop();
                // Non-negative speed moves to the next boundary below x: from -6.0 the target is
                // -9.42, and from exactly -4.71 it is -9.42 too.
                if (speed >= 0)
                {
                    if (t.contentContainer.transform.localPosition.x > i * tileBlockLength)
                    {
                        // SetSpeedBased makes 2.5 a speed in units per second rather than a
                        // duration.
                        t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                    else
                    {
                        t.contentContainer.transform.DOLocalMoveX((i - 1) * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                }
                else
                {
                    // Negative speed moves to the next boundary above x: from -6.0 the target is
                    // -4.71.
                    if (t.contentContainer.transform.localPosition.x < i * tileBlockLength)
                    {
                        t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                    else
                    {
                        t.contentContainer.transform.DOLocalMoveX((i + 1) * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                }
            }
        }
        else
        {
            // A drag without a swipe snaps to the nearest boundary only once it has come to a full
            // stop.
            if (speed.Equals(0))
            {
                t.contentContainer.transform.DOKill();
                listClassBool[t] = true;
                if (t.contentContainer.transform.localPosition.x > 0 || t.contentContainer.transform.localPosition.x < t.VisibleAreaLength - t.ContentLength)
                {
                    return;
                }
                t.stop();
                int i = Mathf.RoundToInt(t.contentContainer.transform.localPosition.x / tileBlockLength);
                t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
            }
        }


    }

    /// <summary>
    /// Same snapping as onScrollRunning, applied to the ad row, with the single isSetScrollAD flag
    /// in place of listClassBool.
    /// </summary>
    private void onScrollRunningAD(tk2dUIScrollableArea t, float speed, bool swipe)
    {
        if (swipe)
        {
            if (!isSetScrollAD && !isSetTouch && Mathf.Abs(speed) <= 0.2f)
            {
                t.contentContainer.transform.DOKill();
                isSetScrollAD = true;
                if (t.contentContainer.transform.localPosition.x > 0 || t.contentContainer.transform.localPosition.x < t.VisibleAreaLength - t.ContentLength)
                {
                    return;
                }
                // Uses the tile step set by the last JSON layout, since ad tiles use the same
                // spacing.
                int i = Mathf.RoundToInt(t.contentContainer.transform.localPosition.x / tileBlockLength);
                t.stop();
                if (speed >= 0)
                {
                    if (t.contentContainer.transform.localPosition.x > i * tileBlockLength)
                    {
                        t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                    else
                    {
                        t.contentContainer.transform.DOLocalMoveX((i - 1) * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                }
                else
                {
                    if (t.contentContainer.transform.localPosition.x < i * tileBlockLength)
                    {
                        t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                    else
                    {
                        t.contentContainer.transform.DOLocalMoveX((i + 1) * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
                    }
                }
            }
        }
        else
        {
            if (speed.Equals(0))
            {
                t.contentContainer.transform.DOKill();
                isSetScrollAD = true;
                if (t.contentContainer.transform.localPosition.x > 0 || t.contentContainer.transform.localPosition.x < t.VisibleAreaLength - t.ContentLength)
                {
                    return;
                }
                t.stop();
                int i = Mathf.RoundToInt(t.contentContainer.transform.localPosition.x / tileBlockLength);
                t.contentContainer.transform.DOLocalMoveX(i * tileBlockLength, 2.5f).SetSpeedBased(true).SetEase(Ease.Linear);
            }
        }


    }
}
