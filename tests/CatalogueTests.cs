/*
 * Checks that MainJson reports the built-in catalogue through its Callback when the data folder
 * holds no online.json, and reports the file's own text once one is written there.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CatalogueTests
{
    [Fact]
    public void BuiltInCatalogueLoads_AndOnlineJsonTakesItsPlace()
    {
        Assert.NotNull(Engine.AD);
        Assert.Equal(Engine.Data, MainJson.getInstance().FilesDir);
        var got = new List<(State s, string json)>();
        MainJson.callback cb = (s, json) => got.Add((s, json));
        MainJson.getInstance().Callback += cb;
        try
        {
            // Deleting first makes the built-in resource the source, whatever earlier tests in the
            // collection wrote.
            File.Delete(Path.Combine(Engine.Data, "online.json"));
            MainJson.getInstance().init();
            Host.Run(0.1f);
            Assert.Equal(State.SUCCESS, got[0].s);
            Assert.Equal((Resources.Load("local_v1") as TextAsset).text, got[0].json);
            Assert.Equal(12, MainJson.getInstance().GetList().Count);
            Assert.Equal("小星星", MainJson.getInstance().GetList()["v01"].title);

            // A one-video catalogue. Its numeric duration 60 must come back as the string "60",
            // and its qq value as what GetHTTQQ returns.
            string online = "{\"version\":\"2\",\"qq\":\"1\",\"set\":[{\"id\":\"x1\",\"title\":\"t\",\"type\":\"online\",\"videoUrl\":\"u\",\"iconUrl\":\"i\",\"iconName\":\"n\",\"duration\":60,\"shareUrl\":\"s\"}]}";
            File.WriteAllText(Path.Combine(Engine.Data, "online.json"), online);
            MainJson.getInstance().init();
            Host.Run(0.1f);
            Assert.Equal(online, got[1].json);
            Assert.Equal("60", Assert.Single(MainJson.getInstance().GetList()).Value.duration);
            Assert.Equal("1", MainJson.getInstance().GetHTTQQ());
        }
        finally
        {
            // Unsubscribing and deleting the file here keep later tests in the collection on the
            // built-in catalogue.
            MainJson.getInstance().Callback -= cb;
            File.Delete(Path.Combine(Engine.Data, "online.json"));
        }
    }
}
