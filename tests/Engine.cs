using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>In-process tests share the scripts' singletons and the engine's loop, so they run one
/// at a time in this collection, with one data folder.</summary>
[CollectionDefinition("engine")]
public class EngineCollection { }

public static class Engine
{
    public static readonly string Data = Directory.CreateTempSubdirectory("engine").FullName;
    static GameObject ad;

    /// <summary>The object the Java side talks to, joined as in the scene.</summary>
    public static ADControlInterface AD
    {
        get
        {
            if (ad == null)
            {
                Environment.SetEnvironmentVariable("APP_DATA_DIR", Data);
                ad = new GameObject("ADControl");
                ad.AddComponent<ADControlInterface>();
            }
            return ad.GetComponent<ADControlInterface>();
        }
    }
}
