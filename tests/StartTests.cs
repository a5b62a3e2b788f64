/*
 * Checks the first and second start of one App. On the first run, with no saved profile, the sex
 * and age panel follows the splash, and App.Start then reaches the home screen with the first
 * eight catalogue videos. A second Run of the same app goes straight home.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartAsksSexAndAgeThenShowsHome_SecondStartGoesHome()
    {
        var app = new App();
        var screens = App.Screens(app.Run("wait 3\nshow\n" + App.Start + "show\n"));
        Assert.DoesNotContain(screens[0], l => l.StartsWith("splash"));
        Assert.Contains(screens[0], l => l.StartsWith("panelInfo(Clone)/panelAge/block/buttonBoy"));

        string[] home = screens[1];
        Assert.DoesNotContain(home, l => l.StartsWith("panelInfo"));
        Assert.Equal("推荐", App.Text(home.First(l => l.StartsWith("home/title "))));
        var titles = App.Under(home, "home/page1/content/").Where(l => l.Contains("/title ")).Select(App.Text).ToArray();
        var durations = App.Under(home, "home/page1/content/").Where(l => l.Contains("/duration ")).Select(App.Text).ToArray();
        Assert.Equal(new[] { "小星星", "两只老虎", "数鸭子", "拔萝卜", "小兔子乖乖", "丢手绢", "找朋友", "世上只有妈妈好" }, titles);
        // Durations print as minutes:seconds, so 125 seconds shows as 2:05.
        Assert.Equal(new[] { "2:05", "1:38", "2:22", "2:40", "2:13", "1:57", "1:30", "2:31" }, durations);

        var again = App.Screens(app.Run("wait 3\nshow\n"))[0];
        Assert.DoesNotContain(again, l => l.StartsWith("panelInfo"));
        Assert.Equal(8, App.Under(again, "home/page1/content/v").Count(l => l.Contains("/title ")));
    }
}
