/*
 * Wraps calls from the game into a Java class named after the app identifier plus .Control, giving
 * typed static methods for toasts, browser opening, statistics, banner ads and native ads. Each
 * wrapper forwards a Java method name and its arguments to one of three SafeCall helpers. Those
 * helpers act only when the running platform is Android, and they build a new Java object for each
 * call, so no state is kept between calls. On other platforms, void calls do nothing and returning
 * calls give fixed values.
 */
using UnityEngine;
public class AndroidControl
{
    static public bool isClear = true;
    static public void Toast(string str)
    {
        SafeCall("toast", str);
    }
    static public void OpenBrowser(string url)
    {
        SafeCall("openBrowser", url);
    }
    static public string GetAppVersion()
    {
        return SafeCall_Return("getAppVersion");
    }

    static public string GetUMengChannel()
    {
        return SafeCall_Return("getUMengChannel");
    }

    static public void Statistics(string class_1, string class_2)
    {
        SafeCall("Statistics", class_1, class_2);
    }

    static public void StatisticsTime(string class_1, string class_2, int class_3)
    {
        // Forwards to the Java method named count, not StatisticsTime, passing the two strings and
        // then the integer in that order.
        SafeCall("count", class_1, class_2, class_3);
    }

    static public void InitAD(int top, string name)
    {
        SafeCall("InitAD", top, name);
    }

    static public void ShowBanner(string postion)
    {
        SafeCall("ShowBanner", postion);
    }
    static public void ShowBanner(string postion, int top)
    {
        SafeCall("ShowBanner", postion, top);
    }
    static public void DestroyBanner()
    {
        SafeCall("DestroyBanner");
    }
    static public void HideBanner(bool isHide)
    {
        SafeCall("HideBanner", isHide);
    }

    static public void ShowBannerDelegate(string postion)
    {
        SafeCall("ShowBannerDelegate", postion);
    }

    static public void ShowBannerDelegate(string postion, int top)
    {
        SafeCall("ShowBannerDelegate", postion, top);
    }

    static public void ShowNativeDelegate()
    {
        // Passes "exit" as the first argument; the Inter variants further down call the same Java
        // methods with "inter" in that place.
        SafeCall("ShowNative", "exit");
    }

    static public void ShowNativeAndroid(int startX, int startY, int width, int height)
    {
        SafeCall("ShowNativeAndroid", "exit", startX, startY, width, height);
    }

    static public void CloseNativeAndroid()
    {
        SafeCall("CloseNativeAndroid", "exit");
    }
    static public void ClickNativeAdReport(int currentIndex)
    {
        SafeCall("ClickNativeAd", "exit", currentIndex);
    }

    static public void ShowNativeAdReport(int currentIndex)
    {
        SafeCall("ShowNativeAd", "exit", currentIndex);
    }

    static public void upZipFile(object[] obs)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Uses a separate Java class, the app identifier plus .MyZip, and does nothing off
            // Android. The obs array is bound as the whole argument list, so each element becomes
            // its own argument.
            AndroidJavaObject aj = new AndroidJavaObject(Application.identifier + ".MyZip");
            aj.Call("upZipFile", obs);
        }
    }
    static public void ShowNativeDelegateInter()
    {
        SafeCall("ShowNative", "inter");
    }

    static public void ClickNativeAdReportInter(int currentIndex)
    {
        SafeCall("ClickNativeAd", "inter", currentIndex);
    }

    static public void ShowNativeAdReportInter(int currentIndex)
    {
        SafeCall("ShowNativeAd", "inter", currentIndex);
    }

    static public string SafeCall_Return(string method, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject aj = new AndroidJavaObject(Application.identifier + ".Control");
            return aj.Call<string>(method, args);
        }
        else
        {
            // Off Android, getIconSrc gets a fixed URL string, and every other method,
            // getAppVersion included, gets a JSON object with four corner keys each set to "1".
            if (method.Equals("getIconSrc"))
            {
                return "http://apps.example/OMA/showIconAD/icon.png";
            }
            return "{\"lefttop\":\"1\",\"righttop\":\"1\",\"leftbottom\":\"1\",\"rightbottom\":\"1\"}";
        }
    }
    static public void SafeCall(string method, params object[] args)
    {
        // Off Android the call is dropped silently, so every void wrapper above does nothing in
        // the editor or on other targets.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject aj = new AndroidJavaObject(Application.identifier + ".Control");
            aj.Call(method, args);
        }
    }
    static public bool SafeCall_Return_Bool(string method, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject aj = new AndroidJavaObject(Application.identifier + ".Control");
            return aj.Call<bool>(method, args);
        }
        else
        {
            // Off Android this always reports true, whatever the method name.
            return true;
        }
    }
}
