/*
 * Receives string messages addressed by name to its GameObject from the Android side and turns
 * them into state on the ADControl and MainJson singletons, then calls whichever ADControl
 * callback is set. Awake must run before any message: it hands the object to ADControl, reports
 * the object's name, and copies the files directory from ADControl into MainJson. The favourite,
 * download-show and download-success handlers update MainJson first, so a callback already sees
 * the new state.
 */
using UnityEngine;
using Ucss;

/// <summary>
/// Android侧通过名字找到的对象上的组件: Awake里把ADControl, 文件目录接好,
/// 其余方法是Android以消息调用的接收者
/// </summary>
public class ADControlInterface : MonoBehaviour
{
    void Awake()
    {
        ADControl.getInstance().init(gameObject);
        ADControl.getInstance().sendGoName(gameObject.name);
        MainJson.getInstance().FilesDir = ADControl.getInstance().getFilesDir();
    }

    /// <summary>
    /// 开屏状态: show, close, fail
    /// </summary>
    public void onChangeSplashState(string state)
    {
        // Any other state string is ignored.
        if (state.Equals("show"))
        {
            ADControl.getInstance().setSplashState(ADSTATE.SHOW);
        }
        else if (state.Equals("close"))
        {
            ADControl.getInstance().setSplashState(ADSTATE.CLOSE);
        }
        else if (state.Equals("fail"))
        {
            ADControl.getInstance().setSplashState(ADSTATE.FAILED);
        }
    }

    /// <summary>
    /// Native状态: error
    /// </summary>
    public void onChangeNativeState(string state)
    {
        if (state.Equals("error"))
        {
            ADControl.getInstance().setNativeReady(false);
        }
    }

    public void onChangeNativeStateInter(string state)
    {
        if (state.Equals("error"))
        {
            ADControl.getInstance().setNativeReadyInter(false);
        }
    }

    /// <summary>
    /// 下载左下角icon, 存入IconSprites后通知UI
    /// </summary>
    public void getIconImage(string url)
    {
        // The sprite covers the whole texture with a centred pivot. It is cached under the URL,
        // replacing any sprite stored earlier for the same URL, and the home button is told
        // through the "leftBottom" slot only if a callback is set.
        UCSS.HTTP.GetTexture(url, delegate (Texture2D texture, string transactionId)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            ADControl.getInstance().IconSprites[url] = sprite;
            if (ADControl.getInstance().HomeButtonCallBack != null)
            {
                ADControl.getInstance().HomeButtonCallBack("leftBottom", sprite);
            }
        }, null, null, 10);
    }

    /// <summary>
    /// 收藏变化: "id,1" 收藏, "id,0" 取消
    /// </summary>
    public void onFavourite(string para)
    {
        // For "12,1" the id is "12" and the flag true; any second field other than "1" counts as
        // false, and a string with no comma throws at ss[1].
        string[] ss = para.Split(',');
        bool f = ss[1].Equals("1");
        MainJson.getInstance().refleshFavourite(ss[0], f);
        if (ADControl.getInstance().FavouriteCallBack != null)
        {
            ADControl.getInstance().FavouriteCallBack(ss[0], f);
        }
    }

    /// <summary>
    /// 下载显示: "id,1" 显示, "id,0" 不显示
    /// </summary>
    public void onDownloadShow(string para)
    {
        string[] ss = para.Split(',');
        bool s = ss[1].Equals("1");
        MainJson.getInstance().refleshDownloadShow(ss[0], s);
        if (ADControl.getInstance().DownloadshowCallBack != null)
        {
            ADControl.getInstance().DownloadshowCallBack(ss[0], s);
        }
    }

    /// <summary>
    /// 下载完成: 视频id
    /// </summary>
    public void onDownloadSuccess(string id)
    {
        MainJson.getInstance().refleshDownloadSuccess(id);
        if (ADControl.getInstance().DownloadsuccessCallBack != null)
        {
            ADControl.getInstance().DownloadsuccessCallBack(id);
        }
    }

    /// <summary>
    /// 搜索推广: {"titles":[{"title":"..","click":".."}]}
    /// </summary>
    public void onSearchJson(string json)
    {
        // The JSON is stored as it came and not parsed here.
        ADControl.getInstance().SearchJson = json;
    }

    /// <summary>
    /// 游戏中心开关: "1" 打开
    /// </summary>
    public void onGamecenter(string state)
    {
        ADControl.getInstance().Gamecenter = state;
    }
}
