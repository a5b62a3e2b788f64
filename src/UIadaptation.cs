/*
 * Gives the screen's aspect over 9:16, so 1080×2160 yields 0.5/0.5625 ≈ 0.89.
 */
using UnityEngine;

public class UIadaptation
{
    /// <summary>
    /// 屏幕宽高比相对9:16的比例, 屏幕越长值越小, 可见区域除以它就越长
    /// </summary>
    public static float ScreenScale_Base9_16
    {
        get
        {
            return ((float)Screen.width / Screen.height) / (9f / 16f);
        }
    }
}
