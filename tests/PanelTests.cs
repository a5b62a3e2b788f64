/*
 * Covers the panels opened over the home screen: search, with its chips and result grid; settings,
 * with rest time, age, sex and info; and exit. It also covers how the back key is routed among
 * them. Each test runs a command script on a fresh App and reads panel objects by path from the
 * printed screens. It also reads the "android:" lines printed for calls to the Java side.
 */
using System.IO;
using System.Linq;
using Xunit;

public class PanelTests
{
    const string Search = "panelSearch(Clone)/page/";

    /// <summary>
    /// Titles of the search result tiles, in printed order.
    /// </summary>
    static string[] Results(string[] screen)
    {
        return App.Under(screen, Search + "content/tile(Clone)/title ").Select(App.Text).ToArray();
    }

    [Fact]
    public void SearchListsPromotionsAndTitles_FindsByTypingOrChip_PlaysAResult_BackReturnsHome()
    {
        var app = new App();
        // onSearchJson supplies one promoted title. Tapping its chip, hint/1, prints an android:
        // Control.openBrowser call with the promotion's click address instead of searching.
        string output = app.Run(App.Start + "send onSearchJson {\"titles\":[{\"title\":\"动物\",\"click\":\"https://promo.example/a\"}]}\n"
            + "tap home/buttonRight\nwait 1\nshow\ntap " + Search + "hint/1\ntap " + Search + "input\ntype 小\nshow\ntype 小星星小星星小\nshow\n"
            + "tap " + Search + "hint/button(Clone)\nwait 0.1\nshow\ntap " + Search + "content/tile(Clone)\ntap panelSearch(Clone)/buttonBack\nwait 1\nshow\nkey Escape\nwait 0.5\nshow\n");
        var screens = App.Screens(output);
        var chips = App.Under(screens[0], Search + "hint/").Where(l => l.Contains("/title ")).Select(App.Text).ToArray();
        // The promoted title comes before the catalogue's own hint words, and only hint/1 carries
        // a dot.
        Assert.Equal(new[] { "动物", "小星星", "老虎", "萝卜", "妈妈", "小燕子", "粉刷匠" }, chips);
        Assert.Single(App.Under(screens[0], Search + "hint/1/dot "));
        Assert.Contains("android: Control.openBrowser(https://promo.example/a)", output);

        // Typing one character lists every title that contains it. Results sit two to a row at x
        // -2.5 and 2.5, and the third starts a lower row.
        Assert.Equal(new[] { "小星星", "小兔子乖乖", "小燕子" }, Results(screens[1]));
        var rows = App.Under(screens[1], Search + "content/tile(Clone) ").Select(App.At).ToArray();
        Assert.Equal((-2.5f, 2.5f, -2.5f), (rows[0].x, rows[1].x, rows[2].x));
        Assert.True(rows[0].y == rows[1].y && rows[2].y < rows[0].y);
        // Eight characters were typed in all, but the input keeps six, and that text matches no
        // title.
        Assert.Equal("小星星小星星", App.Text(screens[2].First(l => l.StartsWith(Search + "input/text "))));
        Assert.Empty(Results(screens[2]));

        // Tapping a chip button searches its word, and tapping the single result plays v01.
        Assert.Equal(new[] { "小星星" }, Results(screens[3]));
        Assert.Equal("v01", (string)Assert.Single(App.Plays(output))[0]["id"]);
        // buttonBack closes the search panel, and Escape on the home screen then opens the exit
        // panel.
        Assert.DoesNotContain(screens[4], l => l.StartsWith("panelSearch"));
        Assert.Contains(screens[5], l => l.StartsWith("panelExit(Clone) "));
    }

    static string Line(string[] screen, string path)
    {
        // Reads the label of panelItem/block/<path>. If no such line was printed, an empty string
        // is passed to App.Text.
        return App.Text(screen.FirstOrDefault(l => l.StartsWith("panelInfo(Clone)/panelItem/block/" + path + " ")) ?? string.Empty);
    }

    [Fact]
    public void SettingsShowProfileAndRest_RestSteps_RoleUpdates_QQ_Info_BackInOrder()
    {
        var app = new App();
        const string item = "panelInfo(Clone)/panelItem/block/";
        // Screens: 0 settings opened; 1 after one tap on line1; 2 after six taps in all; 3 after
        // choosing age6 and buttonGirl; 4 info shown by line4; 5 after Escape; 6 age panel after
        // Escape; 7 after a last Escape.
        string output = app.Run(App.Start + "tap home/buttonLeft\nwait 1\nshow\ntap " + item + "line1\nshow\n"
            + string.Concat(Enumerable.Repeat("tap " + item + "line1\n", 5)) + "show\ntap " + item + "line3\n"
            + "tap " + item + "button\nwait 1\ntap panelInfo(Clone)/panelAge/block/age6\ntap panelInfo(Clone)/panelAge/block/buttonGirl\nwait 1\nshow\n"
            + "tap " + item + "line4\nshow\nkey Escape\nshow\ntap " + item + "button\nwait 1\nkey Escape\nwait 1\nshow\nkey Escape\nwait 1\nshow\n");
        var s = App.Screens(output);
        Assert.Contains(s[0], l => l.StartsWith(item + "button ") && l.EndsWith("sprite=boy"));
        // Six taps bring the rest time back round to 5 minutes, which is saved as rest_time 300,
        // that is 5 × 60 seconds.
        Assert.Equal(("3-4", "5分钟休息"), (Line(s[0], "title"), Line(s[0], "line1/title")));
        Assert.DoesNotContain(s[0], l => l.StartsWith(item + "line2 "));
        Assert.Equal("10分钟休息", Line(s[1], "line1/title"));
        Assert.Equal("5分钟休息", Line(s[2], "line1/title"));
        Assert.Contains("\"rest_time\":300", File.ReadAllText(Path.Combine(app.Data, "playerprefs.json")));
        // Tapping line3 prints a joinHTT call to the Java side.
        Assert.Contains("android: Control.joinHTT(000000)", output);
        Assert.Equal("6+", Line(s[3], "title"));
        Assert.Contains(s[3], l => l.StartsWith(item + "button ") && l.EndsWith("sprite=girl"));
        Assert.Contains(s[4], l => l.StartsWith("panelInfo(Clone)/info "));
        Assert.DoesNotContain(s[5], l => l.StartsWith("panelInfo(Clone)/info "));
        // Escape moves the age panel out to x 11 rather than removing it.
        Assert.Equal(11, App.At(s[6].First(l => l.StartsWith("panelInfo(Clone)/panelAge "))).x);
        Assert.DoesNotContain(s[7], l => l.StartsWith("panelInfo"));

        // Line2 appears only after the Java side sends onGamecenter 1.
        var center = App.Screens(app.Run("wait 3\nsend onGamecenter 1\ntap home/buttonLeft\nwait 1\nshow\n"))[0];
        Assert.Contains(center, l => l.StartsWith(item + "line2 "));
    }

    [Fact]
    public void ExitShowsARandomVideo_CloseReturns_IconPlaysIt_QuitEnds()
    {
        var app = new App();
        string art = Directory.CreateTempSubdirectory("art").FullName;
        byte[] png = new UnityEngine.Texture2D(2, 2).EncodeToPNG();
        // Every video's icon URL points to a PNG file on disk, so the exit panel's cover loads
        // without a server.
        app.Catalogue(doc =>
        {
            foreach (var v in doc["set"])
            {
                File.WriteAllBytes(Path.Combine(art, "src_" + v["id"] + ".png"), png);
                v["iconUrl"] = Path.Combine(art, "src_" + v["id"] + ".png");
            }
        });
        string output = app.Run(App.Start + "key Escape\nwait 0.5\nshow\ntap panelExit(Clone)/buttonClose\nwait 0.5\nshow\nkey Escape\nwait 0.5\nshow\n"
            + "tap panelExit(Clone)/cover\nwait 0.5\nkey Escape\nwait 0.5\ntap panelExit(Clone)/buttonQuit\nshow\n");
        var s = App.Screens(output);
        string cover = s[0].First(l => l.StartsWith("panelExit(Clone)/cover "));
        Assert.Matches("texture=(src|icon)_v\\d\\d$", cover);
        Assert.DoesNotContain(s[0], l => l.StartsWith("panelExit(Clone)/image ") || l.StartsWith("panelExit(Clone)/ad "));
        Assert.DoesNotContain(s[1], l => l.StartsWith("panelExit"));
        // The cover's video id is the text after the last underscore of its texture name, so
        // texture=src_v05 would give v05. Tapping the cover plays that video and stores its icon.
        string id = s[2].First(l => l.StartsWith("panelExit(Clone)/cover ")).Split('_').Last();
        Assert.True(File.Exists(Path.Combine(app.Data, "icon", "icon_" + id + ".png")));
        Assert.Equal(id, (string)Assert.Single(App.Plays(output))[0]["id"]);
        // buttonQuit ends the run: the output ends with quit, and the show after it prints
        // nothing, leaving three screens.
        Assert.EndsWith("quit\n", output);
        Assert.Equal(3, s.Count);
    }

    [Fact]
    public void BackKeyGoesToTheCurrentReceiverOnly_NotWhileLocked_NotOnTheSplash()
    {
        var app = new App();
        // Escape on the splash opens nothing. Escape right after tapping buttonLeft, while the
        // panel is still opening, is ignored. The next Escape closes only that panel, and two more
        // open and then close the exit panel.
        var s = App.Screens(app.Run("wait 0.5\nkey Escape\nwait 0.1\nshow\n" + App.Start.Replace("wait 3", "wait 2.5")
            + "tap home/buttonLeft\nkey Escape\nwait 1\nshow\nkey Escape\nwait 1\nshow\nkey Escape\nwait 0.5\nkey Escape\nwait 0.5\nshow\n"));
        Assert.Contains(s[0], l => l.StartsWith("splash "));
        Assert.DoesNotContain(s[0], l => l.StartsWith("panelExit"));
        Assert.Contains(s[1], l => l.StartsWith("panelInfo(Clone)/panelItem "));
        Assert.DoesNotContain(s[2], l => l.StartsWith("panelInfo") || l.StartsWith("panelExit"));
        Assert.DoesNotContain(s[3], l => l.StartsWith("panelExit"));
    }
}
