using UnityEngine;

/// <summary>
/// 广告状态
/// </summary>
public enum ADSTATE
{
    SHOW,
    FAILED,
    CLOSE,
    LOADING,
    ABANDON
}

/// <summary>
/// banner位置, 以名字传给Android
/// </summary>
public enum ADALIGN
{
    TOP,
    BOTTOM
}

/// <summary>
/// 一条Native广告: 标题, 序号, 图片, 是否已展示
/// </summary>
public class NativeInfoBlock
{
    public string title;
    public int index;
    public Texture2D image;
    public bool isShow = false;

    public void dispose()
    {
        if (image != null)
        {
            Object.Destroy(image);
        }
        image = null;
    }
}
