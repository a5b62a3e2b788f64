/*
 * Drives the app through command scripts and checks the home screen's four pages: the tab bar,
 * page1's tile list with load-more and pull-down, page2's class rows, the page3 favourites and
 * page4 downloads lists, and the play list sent when a tile is tapped. Each test builds a new App
 * and may edit its catalogue through Catalogue. It then runs a script after App.Start and reads
 * the screens that each show prints, one object per line, starting with the object's path.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class PageTests
{
    /// <summary>
    /// Keeps only the direct children of a page's content whose names start with v, and returns
    /// their last path segment. Lines with a further slash, such as v02/icon, are dropped, so
    /// "home/page1/content/v02 ..." gives v02.
    /// </summary>
    static string[] Tiles(string[] screen, string page)
    {
        return App.Under(screen, "home/" + page + "/content/v").Where(l => !l.Substring(("home/" + page + "/content/").Length).Contains('/'))
            .Select(l => l.Split(' ')[0].Split('/').Last()).ToArray();
    }

    [Fact]
    public void TabsSwitchPageAndTitle_DoubleTapOnTitleScrollsBackToTop()
    {
        var app = new App();
        // Screens 0 to 3 come after the four tab taps. Screen 4 comes after dragging page1 down by
        // 12, and screen 5 after the double tap on the title.
        var screens = App.Screens(app.Run(App.Start + "tap home/up/b2\nwait 0.1\nshow\ntap home/up/b3\nshow\ntap home/up/b4\nshow\ntap home/up/b1\nshow\n"
            + "drag home/page1/content/v02 0 12\nwait 1\nshow\ndoubletap home/title\nwait 1\nshow\n"));
        string[] titles = screens.Take(4).Select(s => App.Text(s.First(l => l.StartsWith("home/title ")))).ToArray();
        Assert.Equal(new[] { "分类", "播单", "下载", "推荐" }, titles);
        // The first screen, taken after tapping b2, already holds class rows on page2.
        Assert.Contains(screens[0], l => l.StartsWith("home/page2/content/class(Clone)"));
        // The drag moves the content above 10, and the double tap returns it to exactly 0.
        Assert.True(App.At(screens[4].First(l => l.StartsWith("home/page1/content "))).y > 10);
        Assert.Equal(0, App.At(screens[5].First(l => l.StartsWith("home/page1/content "))).y);
    }

    [Fact]
    public void Page1FollowsItsTileList_LoadsMoreBelow_PullDownReshuffles()
    {
        var app = new App();
        // Page1's tile field is set to v12_v11_v10, and those ids must lead the tile list in that
        // order.
        app.Catalogue(doc => doc["page1"]["tile"] = "v12_v11_v10");
        string output = app.Run(App.Start + "show\ndrag home/page1/content/v11 0 50\nwait 3\nshow\n");
        // Dragging a tile is not a tap, so nothing plays.
        Assert.Empty(App.Plays(output));
        var first = App.Screens(output);
        string[] tiles = Tiles(first[0], "page1");
        Assert.Equal(new[] { "v12", "v11", "v10" }, tiles.Take(3));
        // The first load lists 8 different tiles. After dragging up by 50 and waiting, 16 are
        // listed.
        Assert.Equal(8, tiles.Distinct().Count());
        Assert.Equal(16, Tiles(first[1], "page1").Length);

        // A second Run continues the same app. The pull-down drag of -3 keeps the three fixed ids
        // first and eight distinct tiles, but changes the list.
        var refreshed = App.Screens(app.Run("wait 3\nshow\ndrag home/page1/content/v12 0 -3\nwait 3\nshow\n"));
        Assert.Equal(tiles.Take(3), Tiles(refreshed[0], "page1").Take(3));
        string[] after = Tiles(refreshed[1], "page1");
        Assert.Equal(8, after.Distinct().Count());
        Assert.NotEqual(tiles, after);
    }

    [Fact]
    public void Page2ShowsOneRowPerClass_ASidewaysDragSettlesOnATile_AdRowHidden()
    {
        var app = new App();
        // The sideways drag of -3 on a row's tile must leave that row's content at x -4.71, to two
        // decimals.
        var screens = App.Screens(app.Run(App.Start + "tap home/up/b2\nwait 1\nshow\ndrag home/page2/content/class(Clone)/content/tile(Clone) -3 0.2\nwait 3\nshow\n"));
        var rows = App.Under(screens[0], "home/page2/content/class(Clone)/title").Select(App.Text).ToArray();
        // Three class rows in catalogue order, with 12 tiles among them. No row carries the 广告推广
        // title.
        Assert.Equal(new[] { "儿歌", "故事", "动画" }, rows);
        Assert.Equal(12, App.Under(screens[0], "home/page2/content/class(Clone)/content/tile(Clone) ").Length);
        Assert.DoesNotContain(screens[0], l => App.Text(l) == "广告推广");
        float x = App.At(screens[1].First(l => l.StartsWith("home/page2/content/class(Clone)/content "))).x;
        Assert.Equal(-4.71f, x, 2);
    }

    [Fact]
    public void TappingATilePlaysFiveVideosTappedFirst_WithFavouriteAndDownloadFlags()
    {
        var app = new App();
        // A quote and a backslash in v02's title must survive the play list's JSON and come back
        // unchanged when parsed.
        app.Catalogue(doc => doc["set"][1]["title"] = "两只\"老虎\\");
        // Messages are sent as the Java side would send them: favourite, download shown and
        // download finished for v02, all before the tap.
        string output = app.Run(App.Start + "send onFavourite v02,1\nsend onDownloadShow v02,1\nsend onDownloadSuccess v02\ntap home/page1/content/v02\n");
        JObject[] list = Assert.Single(App.Plays(output));
        // Exactly one play is sent, with five distinct videos. The tapped v02 comes first, with
        // its local icon path and flags 1 and 1, and the other four carry 0 and 0.
        Assert.Equal(5, list.Select(v => (string)v["id"]).Distinct().Count());
        Assert.Equal("v02", (string)list[0]["id"]);
        Assert.Equal("两只\"老虎\\", (string)list[0]["title"]);
        Assert.Equal("/icon/icon_v02.png", (string)list[0]["local"]);
        Assert.Equal(("1", "1"), ((string)list[0]["favourite"], (string)list[0]["downloadshow"]));
        Assert.All(list.Skip(1), v => Assert.Equal(("0", "0"), ((string)v["favourite"], (string)v["downloadshow"])));
    }

    [Fact]
    public void TileIconsDownloadAndCache_AFailedOneIsTriedAgainWhenItComesBack()
    {
        var app = new App();
        byte[] png = new UnityEngine.Texture2D(3, 2).EncodeToPNG();
        int port;
        // Starting a listener on port 0 and reading its port gives a free port for the
        // HttpListener.
        using (var probe = new TcpListener(IPAddress.Loopback, 0)) { probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; }
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        int v02Requests = 0;
        _ = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var ctx = await server.GetContextAsync();
                // The first request for src_v02.png gets a 404 and every later one gets the PNG,
                // so v02's icon fails once and must be fetched again.
                if (ctx.Request.Url.AbsolutePath == "/src_v02.png" && Interlocked.Increment(ref v02Requests) == 1) ctx.Response.StatusCode = 404;
                else ctx.Response.OutputStream.Write(png);
                ctx.Response.Close();
            }
        });
        app.Catalogue(doc =>
        {
            doc["set"][0]["iconUrl"] = "http://127.0.0.1:" + port + "/src_v01.png";
            doc["set"][1]["iconUrl"] = "http://127.0.0.1:" + port + "/src_v02.png";
        });
        // On the first screen, v01 shows its downloaded icon and v02 has none. After the scroll
        // and the double tap, v02's icon appears, loaded from src_v02.
        var first = App.Screens(app.Run(App.Start + "show\ndrag home/page1/content/v02 0 20\nwait 1\ndoubletap home/title\nwait 1\nshow\n"));
        Assert.Contains(first[0], l => l.StartsWith("home/page1/content/v01/icon ") && l.EndsWith("texture=src_v01"));
        Assert.DoesNotContain(first[0], l => l.StartsWith("home/page1/content/v02/icon "));
        Assert.Contains(first[1], l => l.StartsWith("home/page1/content/v02/icon ") && l.EndsWith("texture=src_v02"));
        // Downloaded bytes are stored as icon/icon_<id>.png under the app's data folder.
        Assert.Equal(png, File.ReadAllBytes(Path.Combine(app.Data, "icon", "icon_v01.png")));
        Assert.True(File.Exists(Path.Combine(app.Data, "icon", "icon_v02.png")));

        // A later run takes v01 from that cache, so its texture name becomes icon_v01.
        var again = App.Screens(app.Run("wait 3\nshow\n"))[0];
        Assert.Contains(again, l => l.StartsWith("home/page1/content/v01/icon ") && l.EndsWith("texture=icon_v01"));
    }

    [Fact]
    public void Page3FollowsFavouriteMessages_DeletesInDeleteMode_PlaysAll_ShowsEmptyState()
    {
        var app = new App();
        // A quote and a backslash in v07's title check the escaping, this time for page3's Play
        // All list.
        app.Catalogue(doc => doc["set"][6]["title"] = "找\"朋友\\找呀找呀找朋友");
        // Screens in order: 0 empty page3; 1 after v05 is added and removed, two tiles; 2 delete
        // mode; 3 after one tile is deleted; 4 after v07 is removed; 5 after v09 is added and
        // deleted in delete mode; 6 after v11 is added.
        var output = app.Run(App.Start + "tap home/up/b3\nwait 1\nshow\nsend onFavourite v03,1\nsend onFavourite v05,1\nsend onFavourite v07,1\nsend onFavourite v05,0\nshow\n"
            + "tap home/page3/down_p3/buttonDel\nwait 1\nshow\ntap home/page3/content/tile(Clone)\nwait 1\nshow\ntap home/page3/down_p3/buttonDel\nwait 1\ntap home/page3/down_p3/buttonPlay\nwait 1\n"
            + "send onFavourite v07,0\nshow\nsend onFavourite v09,1\ntap home/page3/down_p3/buttonDel\nwait 1\ntap home/page3/content/tile(Clone)\nwait 1\nshow\nsend onFavourite v11,1\nshow\n");
        var screens = App.Screens(output);
        Assert.Contains(screens[0], l => l.StartsWith("home/page3/down2_p3 "));
        Assert.Equal(2, App.Under(screens[1], "home/page3/content/tile(Clone) ").Length);
        Assert.Equal(2, App.Under(screens[2], "home/page3/content/tile(Clone)/del ").Length);
        Assert.Single(App.Under(screens[3], "home/page3/content/tile(Clone) "));
        var played = Assert.Single(App.Plays(output));
        // Play All sends one list holding only the remaining favourite, v07.
        Assert.Equal(("v07", "找\"朋友\\找呀找呀找朋友"), ((string)Assert.Single(played)["id"], (string)played[0]["title"]));
        Assert.Empty(App.Under(screens[4], "home/page3/content/tile(Clone) "));
        Assert.Contains(screens[4], l => l.StartsWith("home/page3/down2_p3 "));
        Assert.Contains(screens[5], l => l.StartsWith("home/page3/down2_p3 "));
        // A favourite added after the list was emptied in delete mode shows without a del marker.
        Assert.Single(App.Under(screens[6], "home/page3/content/tile(Clone) "));
        Assert.Empty(App.Under(screens[6], "home/page3/content/tile(Clone)/del "));
    }

    [Fact]
    public void Page4ListsVideosShownAndFinished_DeletesOne_DeletesAll()
    {
        var app = new App();
        // v02 finishes without ever being shown, so it is never listed. A tile tapped after Delete
        // All is also removed, leaving the empty state.
        var screens = App.Screens(app.Run(App.Start + "tap home/up/b4\nwait 1\nsend onDownloadShow v04,1\nsend onDownloadShow v06,1\nsend onDownloadShow v08,1\nsend onDownloadSuccess v04\nsend onDownloadSuccess v02\nshow\n"
            + "send onDownloadSuccess v06\nsend onDownloadSuccess v08\nshow\ntap home/page4/down_p4/buttonDel\nwait 1\ntap home/page4/content/tile(Clone)\nwait 1\nshow\n"
            + "tap home/page4/down_p4/buttonDelAll\nwait 1.5\nshow\nsend onDownloadShow v10,1\nsend onDownloadSuccess v10\ntap home/page4/content/tile(Clone)\nwait 1\nshow\n"));
        Assert.Single(App.Under(screens[0], "home/page4/content/tile(Clone) "));
        Assert.Equal(3, App.Under(screens[1], "home/page4/content/tile(Clone) ").Length);
        Assert.Equal(2, App.Under(screens[2], "home/page4/content/tile(Clone) ").Length);
        Assert.Empty(App.Under(screens[3], "home/page4/content/tile(Clone) "));
        Assert.Contains(screens[3], l => l.StartsWith("home/page4/down2_p4 "));
        Assert.Empty(App.Under(screens[4], "home/page4/content/tile(Clone) "));
        Assert.Contains(screens[4], l => l.StartsWith("home/page4/down2_p4 "));
    }
}
