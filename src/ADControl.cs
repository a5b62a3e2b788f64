/*
 * Connects the Unity game to an Android layer for ads and services through a single shared
 * instance. Requests go out through AndroidControl, and state changes come back in through methods
 * such as setSplashState, setBannerState, setNativeReady and setNativeView, which pass them on to
 * the subscribed delegates. init must run first, because the splash, native and home-button paths
 * use the GameObject stored there and its ADControlInterface component. When
 * AndroidControl.isClear is set, most outgoing calls are skipped, and the splash and native paths
 * report failure through ADControlInterface instead. There are two native-ad pipelines, a regular
 * one and an interstitial one. Each keeps a string state, a fetch start time and a list of
 * NativeInfoBlock items, and refetches after 30 or 20 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = System.Random;
using DG.Tweening;
using System.Text;
using System.Security.Cryptography;

public class ADControl
{
    /// <summary>
    /// The GameObject handed to init. setGameReady sends its name to Android together with InitAD,
    /// and its ADControlInterface component is cached in the next field.
    /// </summary>
    GameObject adControl;

    /// <summary>
    /// Receives the "fail" and "error" reports when Android is not used, and loads left-bottom
    /// icons that are not yet in IconSprites.
    /// </summary>
    ADControlInterface adControlInterface;

    #region Banner
    /// <summary>
    /// bannerHeight is a world-space y value when showBannerDelegate sends ADSTATE.SHOW. It is 0
    /// for CLOSE, FAILED and ABANDON.
    /// </summary>
    public delegate void bannerDelegate(ADSTATE ads, float bannerHeight);
    public event bannerDelegate bannerCallBack;

    /// <summary>
    /// A positive value is the banner height in screen pixels. 0 means no banner is shown, and -1
    /// or -2 mean loading failed. showBannerDelegate, hasBanner and bannerRealHeight read this
    /// value.
    /// </summary>
    int bannerHeight = 0;
    public int BannerHeight
    {
        get
        {
            return bannerHeight;
        }
        set
        {
            bannerHeight = value;
        }
    }
    #endregion Banner

    #region Native
    public delegate void nativeDelegate(ADSTATE ads, List<NativeInfoBlock> nibs);
    public event nativeDelegate nativeCallBack;

    //Json文本
    string nativeJson = string.Empty;

    //Native状态
    string nativeState = "none";

    /// <summary>
    /// initNative sets this once and nothing resets it, so every later initNative call does
    /// nothing.
    /// </summary>
    bool isInitNative = false;

    //list内容
    List<NativeInfoBlock> natives = new List<NativeInfoBlock>();

    //当前获取图片统计
    int nativeCount = 0;

    //心跳计时
    float StartTime = 0;
    #endregion Native

    #region Exit 
    /// <summary>
    /// 触摸触发休息检查
    /// </summary>
    public float touchTime = 300;

    /// <summary>
    /// 休息区检查触发
    /// </summary>
    public delegate void panelRestShow();
    public event panelRestShow panelRestShowCallBack;

    //是否可以显示休息区
    bool isCanShow = false;
    //休息区是否成功显示
    bool isShow = false;
    //临时关闭
    public bool isTempClose = false;
    #endregion Exit 

    #region MiniGame
    /// <summary>
    /// 小游戏状态回调
    /// 可能状态为：error loading success
    /// </summary>
    public delegate void miniGame(string state);
    public event miniGame miniGameCallBack;

    public AssetBundle currentMiniGameAB;
    #endregion MiniGame

    #region HomeButton && Icon
    /// <summary>
    /// 通知UI设置Icon图标
    /// </summary>
    /// <param name="buttonName">UI中HomeButton的GameObject</param>
    /// <param name="obs">Icon图</param>
    public delegate void homeButton(string buttonName, params object[] obs);
    public event homeButton homeButtonCallBack;

    /// <summary>
    /// Holds icon sprites keyed by the icon source string that Android returns. The
    /// HomeButtonCallBack setter looks up the leftBottom icon here before it asks
    /// ADControlInterface to load it.
    /// </summary>
    public Dictionary<string, Sprite> IconSprites { get { return spriteList; } }
    private Dictionary<string, Sprite> spriteList = new Dictionary<string, Sprite>();
    #endregion HomeButton && Icon

    #region iqiyi
    /// <summary>
    /// 判断下载完成回调
    /// </summary>
    /// <param name="id">视频id</param>
    /// <param name="s">下载状态</param>
    public delegate void downloadshow(string id, bool s);
    public event downloadshow downloadshowCallBack;

    /// <summary>
    /// 下载完成回调
    /// </summary>
    /// <param name="id">视频id</param>
    public delegate void downloadsuccess(string id);
    public event downloadsuccess downloadsuccessCallBack;
    #endregion iqiyin

    #region HTT
    /// <summary>
    /// 收藏状态回调
    /// </summary>
    /// <param name="id">小游戏ID</param>
    /// <param name="f">收藏结果</param>
    public delegate void favourite(string id, bool f);
    public event favourite favouriteCallBack;
    #endregion HTT
    #region NativeInter
    /// <summary>
    /// 插屏广告回调返回
    /// </summary>
    public delegate void nativeDelegateInter(ADSTATE ads, List<NativeInfoBlock> nibs,string timeStamp);
    public event nativeDelegateInter nativeCallBackInter;
    //Json文本
    string nativeJsonInter = string.Empty;
    //Native状态
    string nativeStateInter = "none";
    /// <summary>
    /// initNativeInter sets this once and it is never cleared.
    /// </summary>
    bool isInitNativeInter = false;

    //list内容
    List<NativeInfoBlock> nativesInter = new List<NativeInfoBlock>();

    //当前获取图片统计
    int nativeCountInter = 0;

    //心跳计时
    float StartTimeInter = 0;
    #endregion Native

    #region
    /// <summary>
    /// 搜索结果
    /// </summary>
    string searchJson = string.Empty;

    /// <summary>
    /// 广告开关
    /// </summary>
    string gamecenter = "0";
    #endregion


    /// <summary>
    /// The only instance is created here when the class is first used; the constructor is private,
    /// so getInstance always returns this same object.
    /// </summary>
    static ADControl adc = new ADControl();
    private ADControl() { }

    public static ADControl getInstance()
    {
        return adc;
    }

    /// <summary>
    /// Must run before setGameReady, the native fallbacks and the HomeButtonCallBack setter,
    /// because they dereference adControl or adControlInterface.
    /// </summary>
    public void init(GameObject go)
    {
        adControl = go;
        adControlInterface = adControl.GetComponent<ADControlInterface>();
        // Writes through the TouchTime property. The stored rest time replaces the field's 300
        // default, and 300 is used again when nothing is stored.
        TouchTime = PlayerPrefs.GetInt(Exchange.PlayerPrefs_restTime, 300);
    }

    /// <summary>
    /// Not gated by AndroidControl.isClear, so the name is forwarded even in clear mode.
    /// </summary>
    public void sendGoName(string name)
    {
        AndroidControl.SafeCall("getADControlName", name);
    }

    /// <summary>
    /// 开屏回调
    /// </summary>
    public delegate void splashDelegate(ADSTATE ads);
    public event splashDelegate spalshCallBack;

    /// <summary>
    /// Invokes every splash subscriber added by setGameReady. Those subscribers are never removed
    /// here, so they keep receiving later splash states.
    /// </summary>
    public void setSplashState(ADSTATE ads)
    {
        if (spalshCallBack != null)
        {
            spalshCallBack(ads);
        }
    }

    /// <summary>
    /// 开屏已经ready
    /// </summary>
    /// <param name="top"></param>
    /// <param name="cb">需要回调是否成功显示</param>
    public void setGameReady(int top, splashDelegate cb)
    {
        // Every branch adds cb with +=. Calling this twice with the same delegate therefore makes
        // it run twice for each splash state.
        if (!AndroidControl.isClear)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                spalshCallBack += cb;
                // The GameObject name goes to Android along with top, so that Android can address
                // its replies to that object.
                AndroidControl.InitAD(top, adControl.name);
            }
            else
            {
                spalshCallBack += cb;
                // Off Android, or in clear mode, the splash immediately counts as failed through
                // ADControlInterface, so the game does not wait for a splash.
                adControlInterface.onChangeSplashState("fail");
            }
        }
        else
        {
            spalshCallBack += cb;
            adControlInterface.onChangeSplashState("fail");
        }
    }

    /// <summary>
    /// 显示banner 无回调
    /// </summary>
    public void showBanner(ADALIGN ada)
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowBanner(ada.ToString());
        }
    }

    /// <summary>
    /// Like the single-argument overload, but also forwards top as an int to Android; no callback
    /// is involved.
    /// </summary>
    public void showBanner(ADALIGN ada, int top)
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowBanner(ada.ToString(), top);
        }
    }


    /// <summary>
    /// 显示banner 有回调 写完UI需要手动更新一遍
    /// </summary>
    public void showBannerDelegate(ADALIGN ada, int top, bannerDelegate bd, bool isCoverOther)
    {
        // With isCoverOther, the current subscribers get ABANDON once and are then replaced by bd
        // alone. Otherwise bd joins them, and all of them receive the state replayed below.
        if (isCoverOther)
        {
            if (bannerCallBack != null)
            {
                bannerCallBack(ADSTATE.ABANDON, 0);
            }
            bannerCallBack = bd;
        }
        else
        {
            bannerCallBack += bd;
        }

        // The cached state is replayed at once. bd must be non-null when nothing else is
        // subscribed, because the delegate is invoked without a null check.
        if (BannerHeight > 0)
        {
            // The world origin is projected to the screen, BannerHeight pixels are added to its y,
            // and the point is projected back. Example with an orthographic camera of size 5 on a
            // 1920-pixel-high screen: 150 px × 10 / 1920 gives about 0.78 world units above an
            // origin at y 0.
            Vector3 tempScreen = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
            Vector3 realWord = Camera.main.ScreenToWorldPoint(new Vector3(tempScreen.x, tempScreen.y + BannerHeight, 0));
            bannerCallBack(ADSTATE.SHOW, realWord.y);
        }
        else if (BannerHeight == 0)
        {
            bannerCallBack(ADSTATE.CLOSE, 0);
        }
        else if (BannerHeight == -1)
        {
            bannerCallBack(ADSTATE.FAILED,0);
        }
        else if (BannerHeight == -2)
        {
            // Negative values other than -1 and -2, such as -3, fall through every branch and send
            // no callback.
            bannerCallBack(ADSTATE.FAILED, 0);
        }

        // The cached state is reported before Android is asked to show the banner. Any newer state
        // reaches subscribers only when setBannerState is called.
        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowBannerDelegate(ada.ToString(), top);
        }
    }

    /// <summary>
    /// 显示banner 有回调 写完UI需要手动更新一遍
    /// </summary>
    public void showBannerDelegate(ADALIGN ada, bannerDelegate bd, bool isCoverOther)
    {
        // Behaves the same as the overload that takes top, except that Android receives only the
        // alignment.
        if (isCoverOther)
        {
            if (bannerCallBack != null)
            {
                bannerCallBack(ADSTATE.ABANDON, 0);
            }
            bannerCallBack = bd;
        }
        else
        {
            bannerCallBack += bd;
        }

        if (BannerHeight > 0)
        {
            Vector3 tempScreen = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
            Vector3 realWord = Camera.main.ScreenToWorldPoint(new Vector3(tempScreen.x, tempScreen.y + BannerHeight, 0));
            bannerCallBack(ADSTATE.SHOW, realWord.y);
        }
        else if (BannerHeight == 0)
        {
            bannerCallBack(ADSTATE.CLOSE, 0);
        }
        else if (BannerHeight == -1)
        {
            bannerCallBack(ADSTATE.FAILED, 0);
        }
        else if (BannerHeight == -2)
        {
            bannerCallBack(ADSTATE.FAILED, 0);
        }

        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowBannerDelegate(ada.ToString());
        }
    }

    /// <summary>
    /// 取消回调
    /// </summary>
    /// <param name="bd"></param>
    public void closeBannerDelegate(bannerDelegate bd)
    {
        // Removing a delegate that is not subscribed leaves the list unchanged. The banner itself
        // stays up until destroyBanner or hideBanner is called.
        bannerCallBack -= bd;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void destroyBanner()
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.DestroyBanner();
        }
    }

    /// <summary>
    /// 关闭 或者显示banner
    /// </summary>
    /// <param name="isHide"></param>
    public void hideBanner(bool isHide = true)
    {
        if (!AndroidControl.isClear)
        {
            // true hides the banner and false shows it again. The flag goes straight to Android.
            AndroidControl.HideBanner(isHide);
        }
    }

    /// <summary>
    /// 设置banner状态给外界调用
    /// </summary>
    /// <param name="ads"></param>
    /// <param name="height"></param>
    public void setBannerState(ADSTATE ads, float height)
    {
        // This does not change BannerHeight. The height that showBannerDelegate and hasBanner read
        // must be set separately through the property.
        if (bannerCallBack != null)
        {
            bannerCallBack(ads, height);
        }
    } 

    /// <summary>
    /// 当前是否有banner
    /// </summary>
    public bool hasBanner()
    {
        // Only a positive pixel height counts, so the failure codes -1 and -2 return false.
        if (BannerHeight > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 转化位世界坐标
    /// </summary>
    public float bannerRealHeight()
    {
        // Uses the same origin-plus-pixels conversion as showBannerDelegate but checks no state.
        // With BannerHeight 0 the result is the origin's own world y.
        Vector3 tempScreen = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
        Vector3 realWord = Camera.main.ScreenToWorldPoint(new Vector3(tempScreen.x, tempScreen.y + BannerHeight, 0));
        return realWord.y;
    }

    #region NativeAD

    /// <summary>
    /// 刷新Native广告 超过30秒重新获取
    /// </summary>
    public void refleshNative()
    {
        // The states run "none" → "downloadjson" → "downloadimage" → "ready" or "android". Here
        // "none" starts a fetch, the two download states only repeat LOADING, and "ready" or
        // "android" are refetched once 30 seconds have passed.
        if (NativeState.Equals("none"))
        {
            StartTime = Time.time;
            NativeState = "downloadjson";
            if (nativeCallBack != null)
            {
                nativeCallBack(ADSTATE.LOADING, null);
            }
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegate();
            }
            else
            {
                // In clear mode the fetch fails at once through ADControlInterface instead of
                // waiting on Android.
                adControlInterface.onChangeNativeState("error");
            }
        }
        else if (NativeState.Equals("downloadjson") || NativeState.Equals("downloadimage"))
        {
            if (nativeCallBack != null)
            {
                nativeCallBack(ADSTATE.LOADING, null);
            }
        }
        else if (NativeState.Equals("ready") || NativeState.Equals("android"))
        {
            // StartTime marks when the last fetch began. Example: with StartTime 100, a call at
            // Time.time 125 (25 s) reuses the ads, and a call at 131 (31 s) clears them and
            // fetches again.
            float passTime = Time.time - StartTime;
            if (passTime >= 30)
            {
                clearNatives();
                if (nativeCallBack != null)
                {
                    nativeCallBack(ADSTATE.LOADING, null);
                }
                StartTime = Time.time;
                NativeState = "downloadjson";
                if (!AndroidControl.isClear)
                {
                    AndroidControl.ShowNativeDelegate();
                }
                else
                {
                    adControlInterface.onChangeNativeState("error");
                }
            }
            else if (nativeCallBack != null)
            {
                // Within 30 seconds, "ready" hands over the cached list. "android" means Android
                // is drawing the ad itself, so Unity subscribers get ABANDON.
                if (NativeState.Equals("ready"))
                {
                    nativeCallBack(ADSTATE.SHOW, Natives);
                }
                else
                {
                    nativeCallBack(ADSTATE.ABANDON, null);
                }
            }
        }
    }

    /// <summary>
    /// 非回调型的Native广告初始化
    /// </summary>
    public void initNative()
    {
        // Starts a fetch without notifying subscribers, and only the first call ever does
        // anything, whatever the current state is.
        if (!isInitNative)
        {
            isInitNative = true;
            StartTime = Time.time;
            NativeState = "downloadjson";
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegate();
            }
            else
            {
                adControlInterface.onChangeNativeState("error");
            }
        }
    }

    /// <summary>
    /// Native广告回调初始化
    /// </summary>
    /// <param name="nd"></param>
    /// <param name="isCoverOther"></param>
    public void showNativeDelegate(nativeDelegate nd, bool isCoverOther)
    {
        // Uses the same cover-or-append rule as showBannerDelegate, then reports the current
        // native state to every subscriber.
        if (isCoverOther)
        {
            if (nativeCallBack != null)
            {
                nativeCallBack(ADSTATE.ABANDON, null);
            }
            nativeCallBack = nd;
        }
        else
        {
            nativeCallBack += nd;
        }

        if (NativeState.Equals("none"))
        {
            StartTime = Time.time;
            NativeState = "downloadjson";
            // nd must be non-null if no earlier subscriber exists, because this invocation and the
            // ones below are not null-checked.
            nativeCallBack(ADSTATE.LOADING, null);
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegate();
            }
            else
            {
                adControlInterface.onChangeNativeState("error");
            }
        }
        else if (NativeState.Equals("downloadjson"))
        {
            nativeCallBack(ADSTATE.LOADING, null);
        }
        else if (NativeState.Equals("downloadimage"))
        {
            nativeCallBack(ADSTATE.LOADING, null);
        }
        else if (NativeState.Equals("ready"))
        {
            nativeCallBack(ADSTATE.SHOW, Natives);
        }
        else if (NativeState.Equals("android"))
        {
            nativeCallBack(ADSTATE.ABANDON, null);
        }
    }

    /// <summary>
    ///  清除Native数据
    /// </summary>
    public void clearNatives()
    {
        // Resets the progress count and the JSON text before releasing the blocks. getInstance()
        // is this same object.
        NativeCount = 0;
        NativeJson = string.Empty;
        if (getInstance().Natives.Count > 0)
        {
            for (int i = 1; i <= getInstance().Natives.Count; i++)
            {
                // Each block is disposed, then its slot is nulled, and finally the list is
                // emptied. Callers holding the list from a SHOW callback see it emptied too,
                // because it is the same list object.
                getInstance().Natives[i - 1].dispose();
                getInstance().Natives[i - 1] = null;
            }
        }
        getInstance().Natives.Clear();
    }

    /// <summary>
    /// 关闭Native
    /// </summary>
    /// <param name="nd"></param>
    public void closeNativeDelegate(nativeDelegate nd)
    {
        nativeCallBack -= nd;
        // Only when Android is drawing the ad itself is it asked to close that view. Unity-drawn
        // ads just lose this subscriber.
        if (NativeState.Equals("android"))
        {
            if (!AndroidControl.isClear)
            {
                AndroidControl.CloseNativeAndroid();
            }
        }
    }

    /// <summary>
    /// Unity通知图片下载完成
    /// </summary>
    /// <param name="isHaveImage"></param>
    public void setNativeReady(bool isHaveImage)
    {
        // true means the images are ready, so subscribers receive the list with SHOW.
        if (isHaveImage)
        {
            NativeState = "ready";
            if (nativeCallBack != null)
            {
                nativeCallBack(ADSTATE.SHOW, Natives);
            }
        }
        else
        {
            NativeState = "none";
            if (nativeCallBack != null)
            {
                nativeCallBack(ADSTATE.FAILED, null);
            }
            // FAILED goes out before the data is cleared, and the state is already "none", so the
            // next refresh starts a new fetch.
            clearNatives();
        }
    }

    /// <summary>
    /// Android通知Native当前展示
    /// </summary>
    public void setNativeView()
    {
        // Hands display over to Android. Unity subscribers get ABANDON, and refleshNative keeps
        // sending ABANDON until the 30-second refetch.
        NativeState = "android";
        if (nativeCallBack != null)
        {
            nativeCallBack(ADSTATE.ABANDON, null);
        }
    }

    /// <summary>
    /// natives属性
    /// </summary>
    public List<NativeInfoBlock> Natives
    {
        get
        {
            return natives;
        }
    }

    /// <summary>
    /// json文本
    /// </summary>
    public string NativeJson
    {
        get
        {
            return nativeJson;
        }
        set
        {
            nativeJson = value;
        }
    }

    /// <summary>
    /// 当前状态
    /// </summary>
    public string NativeState
    {
        get
        {
            return nativeState;
        }
        set
        {
            nativeState = value;
        }
    }

    /// <summary>
    /// 当前下载进度
    /// </summary>
    public int NativeCount
    {
        get
        {
            return nativeCount;
        }
        set
        {
            nativeCount = value;
        }
    }

    /// <summary>
    /// 点击Native广告日志记录
    /// </summary>
    /// <param name="currentIndex">当前点击的广告</param>
    public void clickNativeAdReport(int currentIndex)
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.ClickNativeAdReport(currentIndex);
        }
    }

    /// <summary>
    /// 显示成功记录
    /// </summary>
    /// <param name="currentIndex">当前展示的广告</param>
    public void showNativeAdReport(int currentIndex)
    {
        // Marks the first block whose index equals currentIndex as shown. When no block matches,
        // nothing is marked.
        if (Natives.Count > 0)
        {
            for (int i = 1; i <= Natives.Count; i++)
            {
                if (Natives[i - 1].index == currentIndex)
                {
                    Natives[i - 1].isShow = true;
                    break;
                }
            }
        }
        // The report is sent to Android whether or not a matching block was found.
        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowNativeAdReport(currentIndex);
        }
    }
    #endregion NativeAD

    #region ScreenBrowServer

    /// <summary>
    /// 是否可以显示休息区
    /// </summary>
    public bool IsCanShowRest
    {
        // A plain flag, set and read elsewhere. No code here acts on it.
        get
        {
            return isCanShow;
        }
        set
        {
            isCanShow = value;
        }
    }

    /// <summary>
    /// Wraps isShow with no side effects.
    /// </summary>
    public bool IsShow
    {
        get
        {
            return isShow;
        }
        set
        {
            isShow = value;
        }
    }

    /// <summary>
    /// Wraps the public isTempClose field, so both paths read and write the same value.
    /// </summary>
    public bool IsTempClose
    {
        get
        {
            return isTempClose;
        }
        set
        {
            isTempClose = value;
        }
    }

    /// <summary>
    /// Defaults to 300 and is replaced in init from PlayerPrefs. Nothing in this class counts
    /// touches against it.
    /// </summary>
    public float TouchTime
    {
        get
        {
            return touchTime;
        }
        set
        {
            touchTime = value;
        }
    }

    /// <summary>
    /// 休息区触发回调委托
    /// </summary>
    public panelRestShow PanelRestShowCallBack
    {
        get
        {
            // Assigning through this property replaces the whole invocation list of the event, and
            // null clears it.
            return panelRestShowCallBack;
        }
        set
        {
            panelRestShowCallBack = value;
        }
    }



    #endregion ScreenBrowServer

    #region Exit
    /// <summary>
    /// 获得当前是否可以点击
    /// </summary>
    public bool IsCanShowExit
    {
        get
        {
            // Asks Android on every read and is not gated by isClear, so the result depends
            // entirely on AndroidControl.
            return AndroidControl.SafeCall_Return_Bool("isShowRelax");
        }
    }

    /// <summary>
    /// 显示游戏中心
    /// </summary>
    public void ShowGameCenter()
    {
        if (!AndroidControl.isClear)
        {
            // Forwards the same "showGameCenter" call as showGameCenter below.
            AndroidControl.SafeCall("showGameCenter");
        }
    }
    /// <summary>
    /// 显示游戏推荐
    /// </summary>
    public void ShowGameRecommend()
    {
        if (!AndroidControl.isClear)
        {
            if (!AndroidControl.isClear)
            {
                AndroidControl.SafeCall("showGameRecommend");
            }
        }
    }

    /// <summary>
    /// 桌面广告按钮显示
    /// </summary>
    public void ShowIconAD()
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.SafeCall("showIconAD");
        }
    }

    /// <summary>
    /// 显示父母中心
    /// </summary>
    public void ShowParentsCenter()
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.SafeCall("showParentsCenter");
        }
    }

    /// <summary>
    /// 显示爱奇艺视频
    /// </summary>
    public void ShowIqiyiVideo()
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.SafeCall("showIqiyiVideo");
        }
    }

    /// <summary>
    /// 右下角爱奇艺广告显示
    /// </summary>
    public bool CanShowVideo()
    {
        // Reads the same home-button JSON as the HomeButtonCallBack setter, but checks only its
        // rightbottom field.
        string str = AndroidControl.SafeCall_Return("getHomeButton");
        if (str.Equals(string.Empty))
        {
            return false;
        }
        else
        {
            try
            {
                HomeButtonClass hc = new HomeButtonClass();
                // FromJsonOverwrite only writes keys present in the JSON, so a missing rightbottom
                // keeps its string.Empty default.
                JsonUtility.FromJsonOverwrite(str, hc);
                string rightbottom = hc.rightbottom;
                hc = null;
                // Example: {"rightbottom":"1"} returns true, while "0", an empty value or a
                // missing key returns false.
                if (rightbottom.Equals("1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Malformed JSON, or a rightbottom set to null, ends here and returns false.
                return false;
            }
        }
    }

    /// <summary>
    /// 释放Native内存
    /// </summary>
    public void Destroy()
    {
        if (!AndroidControl.isClear)
        {
            // Forwarded only when Android is in use. It releases nothing on the Unity side, and
            // the native lists stay as they are.
            AndroidControl.SafeCall("onDestroy");
        }
    }
    #endregion Exit

    #region MiniGame Icon LeftBottom
    /// <summary>
    /// 当前mini回调
    /// </summary>
    public miniGame MiniGameCallBack
    {
        get
        {
            return miniGameCallBack;
        }
        set
        {
            // Assigning replaces every earlier mini-game subscriber, and null removes them all.
            miniGameCallBack = value;
        }
    }

    /// <summary>
    /// 通知UI修改Icon图标
    /// </summary>
    public homeButton HomeButtonCallBack
    {
        get
        {
            return homeButtonCallBack;
        }
        set
        {
            // Unlike event +=, assigning here replaces all subscribers. It also pushes the state
            // of all four home buttons to the new delegate at once.
            homeButtonCallBack = value;
            string jsonStr = AndroidControl.SafeCall_Return("getHomeButton");
            // With no JSON, the three text buttons get "0" and leftBottom gets null.
            if (jsonStr.Equals(string.Empty))
            {
                if (homeButtonCallBack != null)
                {
                    homeButtonCallBack("leftTop", "0");
                    homeButtonCallBack("rightTop", "0");
                    homeButtonCallBack("rightBottom", "0");
                    homeButtonCallBack("leftBottom", null);
                }
            }
            else
            {
                try
                {
                    HomeButtonClass hc = new HomeButtonClass();
                    JsonUtility.FromJsonOverwrite(jsonStr, hc);
                    if (homeButtonCallBack != null)
                    {
                        homeButtonCallBack("leftTop", hc.lefttop);
                        homeButtonCallBack("rightTop", hc.righttop);
                        homeButtonCallBack("rightBottom", hc.rightbottom);
                        // Only the exact value "0" hides the icon. A missing leftbottom stays
                        // string.Empty, so it leads to an icon request.
                        if (hc.leftbottom.Equals("0"))
                        {
                            homeButtonCallBack("leftBottom", null);
                        }
                        else
                        {
                            string iconSrc = AndroidControl.SafeCall_Return("getIconSrc");
                            if (IconSprites.ContainsKey(iconSrc))
                            {
                                homeButtonCallBack("leftBottom", IconSprites[iconSrc]);
                            }
                            else
                            {
                                // When the sprite is not cached, only a load is started and
                                // leftBottom gets no callback here, unlike the other three
                                // buttons.
                                adControlInterface.getIconImage(iconSrc);
                            }
                        }
                    }
                    hc = null;
                }
                catch
                {
                    // The try also encloses the subscriber calls, so an exception thrown inside a
                    // subscriber ends here. Subscribers can then be called a second time with the
                    // default values.
                    if (homeButtonCallBack != null)
                    {
                        homeButtonCallBack("leftTop", "0");
                        homeButtonCallBack("rightTop", "0");
                        homeButtonCallBack("rightBottom", "0");
                        homeButtonCallBack("leftBottom", null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 半加密传输!
    /// </summary>
    /// <param name="str"></param>
    public void playVideo(string str)
    {
        // str is forwarded as is, followed by the two values that role2k decrypts with the default
        // key.
        AndroidControl.SafeCall("playVideo", str, role2k("<ENCRYPTED_ROLE_ID>"), role2k("<ENCRYPTED_GAME_ID>"));
    }

    /// <summary>
    /// 半加密验证
    /// </summary>
    public string role2k(string value, string _deskey = null)
    {
        try
        {
            // A null or empty key falls back to Exchange.roleNum.
            if (string.IsNullOrEmpty(_deskey))
            {
                _deskey = Exchange.roleNum;
            }
            // DES needs exactly 8 key bytes, so the UTF-8 key must encode to 8 bytes. Any other
            // length makes the Key assignment throw, and the catch then returns an empty string.
            byte[] key = Encoding.UTF8.GetBytes(_deskey);
            // value must be Base64 text, and the decoded length must be a multiple of the 8-byte
            // DES block.
            byte[] inputByte = Convert.FromBase64String(value);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = key;
            // ECB encrypts each 8-byte block on its own without an IV, and PKCS7 padding is
            // checked and stripped by TransformFinalBlock.
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            ICryptoTransform desDecrypt = des.CreateDecryptor();
            byte[] result = desDecrypt.TransformFinalBlock(inputByte, 0, inputByte.Length);
            string real = Encoding.UTF8.GetString(result);
            return real;
        }
        catch
        {
            // Every failure, such as bad Base64, a wrong key length or bad padding, yields
            // string.Empty rather than an exception.
            return string.Empty;
        }
    }
    #endregion

    #region IQIYI
    /// <summary>
    /// 判断下载完成回调委托
    /// </summary>
    public downloadshow DownloadshowCallBack
    {
        get
        {
            return downloadshowCallBack;
        }
        set
        {
            // Assigning replaces every earlier subscriber, and the same holds for the
            // download-success property below.
            downloadshowCallBack = value;
        }
    }

    /// <summary>
    /// 下载完成回调委托
    /// </summary>
    public downloadsuccess DownloadsuccessCallBack
    {
        get
        {
            return downloadsuccessCallBack;
        }
        set
        {
            downloadsuccessCallBack = value;
        }
    }
    #endregion IQIYI

    #region HT

    /// <summary>
    /// 收藏回调委托
    /// </summary>
    public favourite FavouriteCallBack
    {
        get
        {
            return favouriteCallBack;
        }
        set
        {
            // Assigning replaces every earlier favourite subscriber, and null clears them.
            favouriteCallBack = value;
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="title"></param>
    /// <param name="iconUrl"></param>
    /// <param name="http"></param>
    public void sendShare(string title, string iconUrl, string http)
    {
        // Not gated by isClear, so it is forwarded in clear mode too, unlike most calls in this
        // class.
        AndroidControl.SafeCall("sendShare", title, iconUrl, http);
    }

    /// <summary>
    /// 分享到朋友圈
    /// </summary>
    public void sendWechat()
    {
        AndroidControl.SafeCall("sendWechat");
    }

    /// <summary>
    /// 收藏 分享 key
    /// </summary>
    /// <param name="key"></param>
    public void joinHTT(string key)
    {
        // Also ungated. key is passed through unchanged.
        AndroidControl.SafeCall("joinHTT", key);
    }

    /// <summary>
    /// 热推游戏中心
    /// </summary>
    public void showGameCenter()
    {
        // Sends the same Android call as ShowGameCenter above.
        if (!AndroidControl.isClear)
        {
            AndroidControl.SafeCall("showGameCenter");
        }
    }

    /// <summary>
    /// 获得当前文件目录
    /// </summary>
    public string getFilesDir()
    {
        // Returns whatever the Android side returns, unchecked.
        return AndroidControl.SafeCall_Return("getFilesDir");
    }
    #endregion HT


    #region NativeInter
    /// <summary>
    /// 刷新插屏Native广告 超过20秒重新获取
    /// </summary>
    public void refleshNativeInter()
    {
        // Works like refleshNative but with a 20-second limit and no "android" state. In any other
        // state, such as "android", nothing happens.
        if (NativeStateInter.Equals("none"))
        {
            StartTimeInter = Time.time;
            NativeStateInter = "downloadjson";
            if (nativeCallBackInter != null)
            {
                nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
            }
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegateInter();
            }
            else
            {
                adControlInterface.onChangeNativeStateInter("error");
            }
        }
        else if (NativeStateInter.Equals("downloadjson") || NativeStateInter.Equals("downloadimage"))
        {
            if (nativeCallBackInter != null)
            {
                nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
            }
        }
        else if (NativeStateInter.Equals("ready"))
        {
            float passTime = Time.time - StartTimeInter;
            // Example: a fetch started at 50 s is reused at 65 s (15 s) and refetched at 71 s (21
            // s).
            if (passTime >= 20)
            {
                clearNativesInter();
                if (nativeCallBackInter != null)
                {
                    nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
                }
                StartTimeInter = Time.time;
                NativeStateInter = "downloadjson";
                if (!AndroidControl.isClear)
                {
                    AndroidControl.ShowNativeDelegateInter();
                }
                else
                {
                    adControlInterface.onChangeNativeStateInter("error");
                }
            }
            else if (nativeCallBackInter != null)
            {
                // The same timeStamp is sent until the next clear, so subscribers can tell a
                // repeated batch from a new one.
                nativeCallBackInter(ADSTATE.SHOW, NativesInter, timeStamp);
            }
        }
    }

    /// <summary>
    /// 非回调型的Native广告初始化
    /// </summary>
    public void initNativeInter()
    {
        // Runs only on its first call, starts a fetch silently, and never notifies subscribers.
        if (!isInitNativeInter)
        {
            isInitNativeInter = true;
            StartTimeInter = Time.time;
            NativeStateInter = "downloadjson";
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegateInter();
            }
            else
            {
                adControlInterface.onChangeNativeStateInter("error");
            }
        }
    }

    /// <summary>
    /// Native广告回调初始化
    /// </summary>
    /// <param name="nd"></param>
    /// <param name="isCoverOther"></param>
    public void showNativeDelegateInter(nativeDelegateInter nd, bool isCoverOther)
    {
        // Uses the same cover-or-append rule as showNativeDelegate. nd must be non-null when
        // nothing else is subscribed.
        if (isCoverOther)
        {
            if (nativeCallBackInter != null)
            {
                nativeCallBackInter(ADSTATE.ABANDON, null, string.Empty);
            }
            nativeCallBackInter = nd;
        }
        else
        {
            nativeCallBackInter += nd;
        }

        if (NativeStateInter.Equals("none"))
        {
            StartTimeInter = Time.time;
            NativeStateInter = "downloadjson";
            nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
            if (!AndroidControl.isClear)
            {
                AndroidControl.ShowNativeDelegateInter();
            }
            else
            {
                adControlInterface.onChangeNativeStateInter("error");
            }
        }
        else if (NativeStateInter.Equals("downloadjson"))
        {
            nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
        }
        else if (NativeStateInter.Equals("downloadimage"))
        {
            nativeCallBackInter(ADSTATE.LOADING, null, string.Empty);
        }
        else if (NativeStateInter.Equals("ready"))
        {
            // There is no "android" branch here, so an unlisted state sends no callback.
            nativeCallBackInter(ADSTATE.SHOW, NativesInter, timeStamp);
        }
    }

    /// <summary>
    /// Holds the local time at which the current interstitial batch became ready, or empty when no
    /// batch is ready.
    /// </summary>
    string timeStamp = string.Empty;
    /// <summary>
    ///  清除Native数据
    /// </summary>
    public void clearNativesInter()
    {
        // The stamp is cleared with the data, so a refetched batch gets a new one from
        // setNativeReadyInter.
        timeStamp = string.Empty;
        NativeCountInter = 0;
        NativeJsonInter = string.Empty;
        if (getInstance().NativesInter.Count > 0)
        {
            for (int i = 1; i <= getInstance().NativesInter.Count; i++)
            {
                getInstance().NativesInter[i - 1].dispose();
                getInstance().NativesInter[i - 1] = null;
            }
        }
        getInstance().NativesInter.Clear();
    }

    /// <summary>
    /// 关闭Native
    /// </summary>
    /// <param name="nd"></param>
    public void closeNativeDelegateInter(nativeDelegateInter nd)
    {
        // Only removes the subscriber; no Android call is made.
        nativeCallBackInter -= nd;
    }

    /// <summary>
    /// Unity通知图片下载完成
    /// </summary>
    /// <param name="isHaveImage"></param>
    public void setNativeReadyInter(bool isHaveImage)
    {
        if (isHaveImage)
        {
            // DateTime.Now.ToString() uses the current culture's format. Subscribers should
            // compare it only for equality, not parse it.
            timeStamp = DateTime.Now.ToString();
            NativeStateInter = "ready";
            if (nativeCallBackInter != null)
            {
                nativeCallBackInter(ADSTATE.SHOW, NativesInter, timeStamp);
            }
        }
        else
        {
            NativeStateInter = "none";
            if (nativeCallBackInter != null)
            {
                nativeCallBackInter(ADSTATE.FAILED, null, string.Empty);
            }
            // Subscribers see FAILED before the list is released. The state is already "none", so
            // the next refresh fetches again.
            clearNativesInter();
        }
    }

    /// <summary>
    /// natives属性
    /// </summary>
    public List<NativeInfoBlock> NativesInter
    {
        get
        {
            return nativesInter;
        }
    }

    /// <summary>
    /// json文本
    /// </summary>
    public string NativeJsonInter
    {
        get
        {
            return nativeJsonInter;
        }
        set
        {
            nativeJsonInter = value;
        }
    }

    /// <summary>
    /// 当前状态
    /// </summary>
    public string NativeStateInter
    {
        get
        {
            return nativeStateInter;
        }
        set
        {
            nativeStateInter = value;
        }
    }

    /// <summary>
    /// 当前下载进度
    /// </summary>
    public int NativeCountInter
    {
        get
        {
            return nativeCountInter;
        }
        set
        {
            nativeCountInter = value;
        }
    }

    /// <summary>
    /// 点击Native广告日志记录
    /// </summary>
    /// <param name="currentIndex">当前点击的广告</param>
    public void clickNativeAdReportInter(int currentIndex)
    {
        if (!AndroidControl.isClear)
        {
            AndroidControl.ClickNativeAdReportInter(currentIndex);
        }
    }

    /// <summary>
    /// 显示成功记录
    /// </summary>
    /// <param name="currentIndex">当前展示的广告</param>
    public void showNativeAdReportInter(int currentIndex)
    {
        // Marks the first interstitial block whose index matches as shown, then reports to Android
        // in every case.
        if (NativesInter.Count > 0)
        {
            for (int i = 1; i <= NativesInter.Count; i++)
            {
                if (NativesInter[i - 1].index == currentIndex)
                {
                    NativesInter[i - 1].isShow = true;
                    break;
                }
            }
        }
        if (!AndroidControl.isClear)
        {
            AndroidControl.ShowNativeAdReportInter(currentIndex);
        }
    }
    #endregion NativeInter


    /// <summary>
    /// 搜索相关
    /// </summary>
    public string SearchJson
    {
        get
        {
            return searchJson;
        }
        set
        {
            // A plain holder for search results. Nothing in this class reads it.
            searchJson = value;
        }
    }


    /// <summary>
    /// 广告开关
    /// </summary>
    public string Gamecenter
    {
        get
        {
            return gamecenter;
        }
        set
        {
            // Starts as "0" and is only stored and returned here.
            gamecenter = value;
        }
    }

    /// <summary>
    /// Serializable so that JsonUtility can fill it. Its field names must match the JSON keys
    /// returned by "getHomeButton".
    /// </summary>
    [Serializable]
    class HomeButtonClass
    {
        /// <summary>
        /// Empty defaults stay in place for keys the JSON leaves out, because FromJsonOverwrite
        /// only writes keys that are present.
        /// </summary>
        public string lefttop = string.Empty;
        public string righttop = string.Empty;
        public string leftbottom = string.Empty;
        public string rightbottom = string.Empty;
    }
}
