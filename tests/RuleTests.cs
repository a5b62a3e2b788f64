/*
 * Calls MainJson and ADControl directly, without an App script. The MainJson tests check the
 * underscore-joined id lists kept in PlayerPrefs for favourites, shown downloads and finished
 * downloads, and the random play lists built from the catalogue. The ADControl tests push states
 * through ADControlInterface as the Java side would and record what each delegate receives.
 * Engine.AD is read first so that the shared interface object and data folder exist.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MainJsonRuleTests
{
    /// <summary>
    /// A missing key reads as an empty string, so an empty list and an absent one look the same.
    /// </summary>
    static string Pref(string key) { return PlayerPrefs.GetString(key, string.Empty); }

    [Fact]
    public void FavouritesAddOnceRemoveAndClear()
    {
        Assert.NotNull(Engine.AD);
        MainJson m = MainJson.getInstance();
        // Null with false clears the favourites, and removing an id that is not there changes
        // nothing.
        m.refleshFavourite(null, false);
        m.refleshFavourite("v1", false);
        Assert.Equal(string.Empty, Pref(Exchange.PlayerPrefs_page3_playlist));
        m.refleshFavourite("v1", true);
        m.refleshFavourite("v10", true);
        // Adding v1 again keeps a single copy, and v10 stays apart from v1, giving v1_v10_v2 in
        // adding order.
        m.refleshFavourite("v1", true);
        m.refleshFavourite("v2", true);
        Assert.Equal("v1_v10_v2", Pref(Exchange.PlayerPrefs_page3_playlist));
        // Removing v10 leaves v1 untouched, even though v10 begins with v1.
        m.refleshFavourite("v10", false);
        Assert.Equal("v1_v2", Pref(Exchange.PlayerPrefs_page3_playlist));
        m.refleshFavourite("v1", false);
        m.refleshFavourite("v2", false);
        Assert.Equal(string.Empty, Pref(Exchange.PlayerPrefs_page3_playlist));
    }

    [Fact]
    public void DownloadsListWhatIsBothShownAndFinished_InShownOrder()
    {
        MainJson m = MainJson.getInstance();
        m.refleshDownloadShow(null, false);
        m.refleshDownloadSuccess(null);
        m.refleshDownloadShow("a", true);
        m.refleshDownloadShow("b", true);
        m.refleshDownloadShow("c", true);
        m.refleshDownloadSuccess("c");
        m.refleshDownloadSuccess("a");
        m.refleshDownloadSuccess("a");
        m.refleshDownloadSuccess("x");
        // Page4 keeps ids that were both shown and finished, in shown order. That gives a and c,
        // but not b, never finished, and not x, never shown. The finished list keeps its own
        // order, c_a_x, with a only once.
        Assert.Equal("a_c", Pref(Exchange.PlayerPrefs_page4_playlist));
        Assert.Equal("c_a_x", Pref(Exchange.PlayerPrefs_downloadsuccess));
        m.refleshDownloadShow("a", false);
        Assert.Equal("c", Pref(Exchange.PlayerPrefs_page4_playlist));
        // Null with false empties the page4 list.
        m.refleshDownloadShow(null, false);
        Assert.Equal(string.Empty, Pref(Exchange.PlayerPrefs_page4_playlist));
    }

    [Fact]
    public void RandomListsKeepTheGivenIdsFirstWithoutRepeats_VideoJsonCarriesTheFlags()
    {
        MainJson m = MainJson.getInstance();
        // Loads the catalogue only when an earlier test in the collection has not loaded it.
        if (m.GetList().Count == 0) { m.init(); Host.Run(0.1f); }
        int all = m.GetList().Count;
        // With false, every catalogue id appears once and the given ids come first. Passing the
        // full list with true gives twice as many, so 12 videos would give 24.
        List<string> list = m.getRandomList(new List<string> { "v03", "v01" }, false);
        Assert.Equal(new[] { "v03", "v01" }, list.Take(2));
        Assert.Equal(all, list.Distinct().Count());
        Assert.Equal(all * 2, m.getRandomList(list, true).Count);

        m.refleshFavourite(null, false);
        m.refleshFavourite("v01", true);
        m.refleshDownloadShow(null, false);
        // The download flags go to v1, not v01, so v01 has favourite 1 but downloadshow 0.
        m.refleshDownloadShow("v1", true);
        m.refleshDownloadSuccess("v1");
        var playlist = (JArray)JObject.Parse(m.getRandomJson("v01", 5))["playlist"];
        Assert.Equal(5, playlist.Select(v => (string)v["id"]).Distinct().Count());
        Assert.Equal(("v01", "1", "0"), ((string)playlist[0]["id"], (string)playlist[0]["favourite"], (string)playlist[0]["downloadshow"]));
        // Duration travels as the string 125, the seconds that the home tile shows as 2:05.
        Assert.Equal("125", (string)playlist[0]["duration"]);
        // Clears both lists so that later tests start empty.
        m.refleshFavourite(null, false);
        m.refleshDownloadShow(null, false);
    }
}

[Collection("engine")]
public class ADControlRuleTests
{
    [Fact]
    public void SplashStatesMapFromTheJavaSide_AndAdsOffFailAtOnce()
    {
        var seen = new List<ADSTATE>();
        ADControlInterface ad = Engine.AD;
        // Passing 0 to setGameReady makes the callback get FAILED at once. After that, show and
        // close map to SHOW and CLOSE, and any other string adds nothing.
        ADControl.getInstance().setGameReady(0, s => seen.Add(s));
        ad.onChangeSplashState("show");
        ad.onChangeSplashState("close");
        ad.onChangeSplashState("other");
        Assert.Equal(new[] { ADSTATE.FAILED, ADSTATE.SHOW, ADSTATE.CLOSE }, seen);
    }

    [Fact]
    public void NativeRequestsFailWithAdsOff_TheStateResets_ACoverReplacesTheListener()
    {
        Assert.NotNull(Engine.AD);
        var exit = new List<ADSTATE>();
        var inter = new List<ADSTATE>();
        var covers = new List<ADSTATE>();
        ADControl.nativeDelegate cb = (s, nibs) => exit.Add(s);
        ADControl.nativeDelegateInter cbi = (s, nibs, stamp) => inter.Add(s);
        ADControl.nativeDelegate cover = (s, nibs) => covers.Add(s);
        ADControl.nativeDelegateInter coverInter = (s, nibs, stamp) => covers.Add(s);
        // A listener registered with false gets LOADING, then FAILED, then ABANDON when a cover
        // registered with true takes its place. The covers get LOADING and FAILED, and nothing
        // when closed, after which both native states read none.
        ADControl.getInstance().showNativeDelegate(cb, false);
        ADControl.getInstance().showNativeDelegateInter(cbi, false);
        ADControl.getInstance().showNativeDelegate(cover, true);
        ADControl.getInstance().showNativeDelegateInter(coverInter, true);
        ADControl.getInstance().closeNativeDelegate(cover);
        ADControl.getInstance().closeNativeDelegateInter(coverInter);
        Assert.Equal(new[] { ADSTATE.LOADING, ADSTATE.FAILED, ADSTATE.ABANDON }, exit);
        Assert.Equal(new[] { ADSTATE.LOADING, ADSTATE.FAILED, ADSTATE.ABANDON }, inter);
        Assert.Equal(new[] { ADSTATE.LOADING, ADSTATE.FAILED, ADSTATE.LOADING, ADSTATE.FAILED }, covers);
        Assert.Equal(("none", "none"), (ADControl.getInstance().NativeState, ADControl.getInstance().NativeStateInter));

        // showNativeAdReport(3) marks the block with index 3 as shown, and clearNatives empties
        // the list.
        ADControl.getInstance().Natives.Add(new NativeInfoBlock { index = 3 });
        ADControl.getInstance().showNativeAdReport(3);
        Assert.True(ADControl.getInstance().Natives[0].isShow);
        ADControl.getInstance().clearNatives();
        Assert.Empty(ADControl.getInstance().Natives);
    }

    [Fact]
    public void BannerStatesFollowItsHeight_ANewSubscriberTellsTheOthersToAbandon()
    {
        Assert.NotNull(Engine.AD);
        if (Camera.main == null) new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
        var first = new List<(ADSTATE, float)>();
        var second = new List<(ADSTATE, float)>();
        ADControl.bannerDelegate a = (s, h) => first.Add((s, (float)System.Math.Round(h, 3)));
        ADControl.bannerDelegate b = (s, h) => second.Add((s, (float)System.Math.Round(h, 3)));
        // At height 0 the first subscriber gets CLOSE with 0. At height 100 the second gets SHOW
        // with a height of 1, and the first gets ABANDON with 0.
        ADControl.getInstance().BannerHeight = 0;
        ADControl.getInstance().showBannerDelegate(ADALIGN.BOTTOM, a, false);
        ADControl.getInstance().BannerHeight = 100;
        ADControl.getInstance().showBannerDelegate(ADALIGN.BOTTOM, b, true);
        ADControl.getInstance().closeBannerDelegate(a);
        // At height -2 the third subscriber gets only FAILED.
        ADControl.getInstance().BannerHeight = -2;
        var third = new List<ADSTATE>();
        ADControl.bannerDelegate c = (s, h) => third.Add(s);
        ADControl.getInstance().showBannerDelegate(ADALIGN.TOP, 0, c, true);
        ADControl.getInstance().closeBannerDelegate(b);
        ADControl.getInstance().closeBannerDelegate(c);
        // The height is put back to 0 for later tests.
        ADControl.getInstance().BannerHeight = 0;
        Assert.Equal(new[] { (ADSTATE.CLOSE, 0f), (ADSTATE.ABANDON, 0f) }, first);
        Assert.Equal(new[] { (ADSTATE.SHOW, 1f), (ADSTATE.ABANDON, 0f) }, second);
        Assert.Equal(new[] { ADSTATE.FAILED }, third);
    }

    [Fact]
    public void HomeButtonsAllOffWhenTheJavaSideAnswersNothing()
    {
        Assert.NotNull(Engine.AD);
        var calls = new List<(string, object)>();
        // Setting HomeButtonCallBack calls it at once for four buttons. With no answer from the
        // Java side, the first three get 0 and leftBottom gets a null array.
        ADControl.getInstance().HomeButtonCallBack = (name, obs) => calls.Add((name, obs == null ? null : obs[0]));
        Assert.Equal(new[] { ("leftTop", (object)"0"), ("rightTop", "0"), ("rightBottom", "0"), ("leftBottom", null) }, calls);
        ADControl.getInstance().HomeButtonCallBack = null;
    }
}
