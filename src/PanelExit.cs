/*
 * Runs a modal exit, back or rest dialog. initDelegate sets the title and buttons from the type
 * string, picks a random VideoInfo from MainJson for the cover icon, and registers onCallBack with
 * ADControl for native ads. Icons load from the FilesDir icon cache, or are downloaded from
 * iconUrl and written to that cache. When ads arrive, one image is shown and a DOTween scale tween
 * on this transform acts as a four-second timer that cycles through them. While open, the panel
 * takes keyMonitor's current receiver; each close path restores the previous receiver, fires
 * PanelCloseCallBack and then clears it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Ucss;
using UnityEngine.UI;

public class PanelExit : MonoBehaviour
{
    public GameObject buttonQuit;
    public GameObject buttonClose;
    public GameObject bg;
    public GameObject title;
    public GameObject image;
    public GameObject cover;

    /// <summary>
    /// Receiver that held key input before this panel opened; every close handler restores it.
    /// </summary>
    private GameObject previousReceiver;
    /// <summary>
    /// Set once an ad image is shown or the Android native view is requested; after that,
    /// onCallBack ignores further callbacks.
    /// </summary>
    private bool isHaveNative;
    private List<NativeInfoBlock> localNibs;
    /// <summary>
    /// Index into localNibs of the ad on screen; onButtonImage reports clicks for it.
    /// </summary>
    public int nativeCurrentIndex;
    private int nativeMax;
    [HideInInspector]
    public string type;

    //react
    public GameObject pLeft;
    public GameObject pTop;
    public GameObject ad;


    //MainJson
    VideoInfo vi;

    /// <summary>
    /// Receives "close", "quit", or "image" followed by the chosen video id.
    /// </summary>
    public delegate void panelClose(string para);

    public event panelClose PanelCloseCallBack;

    void Start()
    {

        setCurrentGO();
    }

    void Update()
    {

    }

    void setCurrentGO()
    {
        // Saves the current receiver before taking it over, so the close handlers can hand key
        // input back.
        previousReceiver = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }

    void  onKeyCode(KeyCode kc)
    {
        // Escape closes the panel, except for the xiuxi type, which has no close button and so
        // quits instead.
        if (kc == KeyCode.Escape)
        {
            if(!this.type.Equals("xiuxi"))
            {
                onButtonClose();
            }else
            {
                onButtonQuit();
            }           
        }
    }

    /// <summary>
    /// 初始化delegate
    /// 显示广告 关闭广告
    /// </summary>
    public void initDelegate(string t, panelClose cb)
    {
        this.PanelCloseCallBack = cb;

        type = t;

        if (t.Equals("tuichu"))
        {
            title.GetComponent<TextMeshPro>().text = "要和狐涂涂说再见了吗";
        }
        else if (t.Equals("fanhui"))
        {
            //back scene
            title.GetComponent<TextMeshPro>().text = "要返回吗";
        }
        else if (t.Equals("xiuxi"))
        {
            //异常退出
            title.GetComponent<TextMeshPro>().text = "休息下吧";
            // Only the quit button remains, so it is moved to x = 0 while keeping its y.
            buttonClose.SetActive(false);
            //调整clickswitch（quit）
            buttonQuit.transform.localPosition = new Vector3(0f, buttonQuit.transform.localPosition.y, 0f);
        }

        // The background sprite name depends on the stored value, e.g. info_boy when nothing is
        // saved.
        string sex = PlayerPrefs.GetString("sex", "boy");
        bg.GetComponent<tk2dSlicedSprite>().SetSprite("info_" + sex);
        cover.SetActive(true);

        int allLength = MainJson.getInstance().GetList().Count;
        // The integer Random.Range excludes its upper bound, so randomOne runs from 1 to
        // allLength; with 5 entries the loop counts items until the count equals the draw.
        int randomOne = UnityEngine.Random.Range(1, allLength + 1);
        int indexCurrent=0;
        foreach(VideoInfo item in MainJson.getInstance().GetList().Values)
        {
            indexCurrent++;
            if(indexCurrent==randomOne)
            {
                vi = item;
                break;
            }
        } 

        setIcon();
        // Registers onCallBack; ad states then arrive through it.
        ADControl.getInstance().showNativeDelegate(onCallBack, true);
    }

    //icon
    void setIcon()
    {
        // URL prefix for local files on iOS and Android; on other platforms it stays empty and the
        // bare path is used.
        string filePath =string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = "file://";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "file:///";
        }

        //系统默认 和沙盒不一致 使用沙盒的路径
        if (System.IO.File.Exists(MainJson.getInstance().FilesDir + "/icon/" + vi.iconName + ".png"))
        {
            UCSS.HTTP.GetTexture(filePath + MainJson.getInstance().FilesDir + "/icon/" + vi.iconName + ".png", delegate (Texture2D texture, string transactionId)
            {
                this.loadIcon(texture);
            }, null, null, 10);
        }
        else
        {
            // Not cached: download the icon, then save it as PNG under FilesDir/icon so later
            // openings take the cached branch.
            UCSS.HTTP.GetTexture(vi.iconUrl, delegate (Texture2D texture, string transactionId)
            {
                string path = MainJson.getInstance().FilesDir + "/icon";
                Directory.CreateDirectory(path);
                //将图片保存为png文件
                byte[] bytes = texture.EncodeToPNG();
                File.WriteAllBytes(path + "/" + vi.iconName + ".png", bytes);
                //load
                this.loadIcon(texture);
            }, null, null, 10);
        }
    }

    void loadIcon(Texture2D t)
    {
        cover.GetComponent<RawImage>().texture = t;
        //加载完成显示
        cover.SetActive(true);
        // Alpha snaps to 0 at once, then fades to 1 over 0.3 s, so the icon fades in.
        cover.GetComponent<RawImage>().CrossFadeAlpha(0f, 0.0f, true);
        cover.GetComponent<RawImage>().CrossFadeAlpha(1f, 0.3f, false);
    }

    /// <summary>
    /// native回调函数
    /// 公用方法-弹窗调用(cover)
    /// </summary>
    void onCallBack(ADSTATE ads, List<NativeInfoBlock> nibs)
    {
        // Only the first usable callback acts; once isHaveNative is set, later states are ignored.
        if (!isHaveNative)
        {
            if (ads == ADSTATE.SHOW)
            {
                if (nibs != null && nibs.Count > 0)
                {
                    this.localNibs = nibs;
                    nativeMax = nibs.Count;
                    // Picks the first block not yet shown; if every block was shown, picks a
                    // random index from 0 to nativeMax - 1.
                    int targetIndex = -1;
                    //取没展示的view均匀展示
                    for (int i = 1; i <= nativeMax; i++)
                    {
                        //没有显示的view
                        if (!localNibs[i - 1].isShow)
                        {
                            targetIndex = i - 1;
                            break;
                        }
                    }
                    if (targetIndex != -1)
                    {
                        nativeCurrentIndex = targetIndex;
                    }
                    else
                    {
                        nativeCurrentIndex = UnityEngine.Random.Range(0, nativeMax);
                    }               
                    onChangeImage(nativeCurrentIndex);
                    //轮播
                    onStartScroll();
                }
            }
            else if (ads == ADSTATE.FAILED || ads == ADSTATE.CLOSE)
            {
                //do nothing
            }
            else if (ads == ADSTATE.ABANDON)
            {
                //收到请求 未完成的状态
                if (nibs == null)
                {
                    // ABANDON with no blocks hands display to the Android native view, placed
                    // using the screen positions of pLeft and pTop.
                    isHaveNative = true;
                    Vector3 v1 = Camera.main.WorldToScreenPoint(pLeft.transform.position);
                    Vector3 v2 = Camera.main.WorldToScreenPoint(pTop.transform.position);
                    int left=(int)v1.x;
                    int top = (int)v1.y;
                    // right and bottom hold differences, not coordinates: pLeft at (100,200) and
                    // pTop at (500,400) give 400 and 200.
                    int right = (int)(v2.x-v1.x);
                    int bottom=(int)(v2.y-v1.y);
                    AndroidControl.ShowNativeAndroid(left,top,right,bottom);
                }
            }
        }
    }

    /// <summary>
    /// 轮播功能
    /// </summary>
    void onChangeImage(int targetIndex)
    {
        // Reports a view for each image shown, including every rotation step.
        isHaveNative = true;
        image.SetActive(true);
        //展示上报
        ADControl.getInstance().showNativeAdReport(this.localNibs[targetIndex].index);
        //退出面板轮播
        image.GetComponent<RawImage>().texture = localNibs[targetIndex].image;
        ad.SetActive(true);
    }

    /// <summary>
    /// 轮播
    /// </summary>
    void onStartScroll()
    {
        // Scaling Z to 1 serves as a 4-second timer; on completion it advances the index, wrapping
        // to 0 at nativeMax, and starts the next round until DOKill stops it.
        this.transform.DOScaleZ(1f, 4f).OnComplete(() =>
        {
            //激活下一轮
            nativeCurrentIndex++;
            if (nativeCurrentIndex >= nativeMax)
            {
                nativeCurrentIndex = 0;
            }
            onChangeImage(nativeCurrentIndex);
            onStartScroll();
        });
    }

    /// <summary>
    /// Close path for a click on the image: logs a statistic by type, stops the rotation, releases
    /// the ad callback and reports "image" plus vi.id to the caller.
    /// </summary>
    void onButtonScene()
    {
        if (type.Equals("tuichu"))
        {
            //退出前确定
            AndroidControl.Statistics("popup_exit", "image");
        }
        else if(type.Equals("fanhui"))
        {
            AndroidControl.Statistics("popup_exit", "image");
        }else if(type.Equals("xiuxi"))
        {
            AndroidControl.Statistics("popup_rest", "image");
        }
        //移除轮播
        this.transform.DOKill(false);      

        this.localNibs = null;

        keyMonitor.getInstance().CurrentReceiver = this.previousReceiver;
        ADControl.getInstance().closeNativeDelegate(onCallBack);

        ADControl.getInstance().refleshNative();

        if (PanelCloseCallBack != null)
        {
            PanelCloseCallBack("image"+vi.id);
        }
        // Cleared so that a second close does not notify the caller again.
        PanelCloseCallBack = null;
    }

    /// <summary>
    /// 关闭 close
    /// </summary>
    void onButtonClose()
    {
        //移除轮播
        this.transform.DOKill(false);

        this.localNibs = null;

        keyMonitor.getInstance().CurrentReceiver = this.previousReceiver;
        ADControl.getInstance().closeNativeDelegate(onCallBack);

        ADControl.getInstance().refleshNative();
        
        if (PanelCloseCallBack != null)
        {
            PanelCloseCallBack("close");
        }
        PanelCloseCallBack = null;
    }

    /// <summary>
    /// 退出 quit
    /// </summary>
    void onButtonQuit()
    {
        // Unlike the other close paths, this one leaves the rotation tween running and onCallBack
        // registered, and skips the refresh for the tuichu type.
        keyMonitor.getInstance().CurrentReceiver = this.previousReceiver;

        if (!this.type.Equals("tuichu"))
        {
            ADControl.getInstance().refleshNative();
        }

        if (PanelCloseCallBack != null)
        {
            PanelCloseCallBack("quit");
        }

        PanelCloseCallBack = null;
    }

    //点击图片
    void onButtonImage()
    {
        // Reports a click for whichever ad the rotation currently shows.
        ADControl.getInstance().clickNativeAdReport(this.localNibs[nativeCurrentIndex].index);
    }

}
