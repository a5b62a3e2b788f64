/*
 * Runs Example.dll under dotnet as a child process, with APP_DATA_DIR set to a temporary folder
 * made once per App, so every Run of one instance shares saved state such as the prefs file. Run
 * pipes a command script in and returns standard output, and the static helpers slice that text
 * into screens, lines, text and positions. Catalogue writes an edited online.json into the same
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

/// <summary>Runs the built example as a child process with its own data folder.</summary>
public sealed class App
{
    public readonly string Data = Directory.CreateTempSubdirectory("app").FullName;
    public const string Start = "wait 3\ntap panelInfo(Clone)/panelAge/block/buttonBoy\ntap panelInfo(Clone)/panelAge/block/age3_4\nwait 1\n";

    public string Run(string commands)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8, StandardInputEncoding = new UTF8Encoding(false),
        };
        psi.Environment["APP_DATA_DIR"] = Data;
        using var p = Process.Start(psi);
        // Reading standard error in the background while input is written and output is read keeps
        // either pipe from filling up and stalling the child.
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Console.Error.Write(err.Result);
        return output;
    }

    /// <summary>The lines of each `show` in the output, in order.</summary>
    public static List<string[]> Screens(string output)
    {
        // The lookahead splits before every line that begins with Main Camera and keeps that line.
        // Skip(1) drops the text before the first one, and each block loses empty lines and lines
        // starting with android: or sound:.
        return Regex.Split(output, @"(?m)^(?=Main Camera)").Skip(1)
            .Select(s => s.Split('\n').Where(l => !l.StartsWith("android:") && !l.StartsWith("sound:") && l.Length > 0).ToArray()).ToList();
    }

    public static string[] Under(string[] screen, string prefix)
    {
        return screen.Where(l => l.StartsWith(prefix)).ToArray();
    }

    public static string Text(string line)
    {
        var m = Regex.Match(line, "text=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    public static (float x, float y) At(string line)
    {
        var m = Regex.Match(line, @"at=(-?[\d.]+),(-?[\d.]+)");
        return (float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    /// <summary>The playlists of each playVideo call, as ids.</summary>
    public static List<JObject[]> Plays(string output)
    {
        // The prefix android: Control.playVideo( is 27 characters long, so the substring runs from
        // just after it through the closing brace of the last "}, ". The playlist array of that
        // JSON object is then returned as objects.
        return output.Split('\n').Where(l => l.StartsWith("android: Control.playVideo("))
            .Select(l => l.Substring(27, l.LastIndexOf("}, ") - 26))
            .Select(j => ((JArray)JObject.Parse(j)["playlist"]).Cast<JObject>().ToArray()).ToList();
    }

    /// <summary>Writes online.json: the built-in catalogue with edits.</summary>
    public void Catalogue(Action<JObject> edit)
    {
        var doc = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "local_v1.json")));
        edit(doc);
        File.WriteAllText(Path.Combine(Data, "online.json"), doc.ToString());
    }
}
