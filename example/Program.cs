// The host program: builds the scene, runs the frame loop and reads typed commands, one a line,
// that stand for a user's touches and the Java side's messages (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // Numbers printed without a culture, such as the at= coordinates from Show, use a dot as
        // the decimal point. The parses below also pass the invariant culture explicitly.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // UTF-8 output keeps the Chinese labels set up in Scene intact when Show prints them.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scene.Build();
        string line;
        // QuitRequested is checked before each read, so once a command sets it no further line is
        // read. The loop also ends at end of input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Only the first space splits, so the command is the first word and the rest of the
            // line stays whole. For example "send onFavourite 12,1" gives command "send" and arg
            // "onFavourite 12,1".
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            // Any exception from a command, such as a bad number or an unknown key name, is
            // printed as one "error:" line, and reading goes on with the next line.
            try { Run(words[0], arg); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        // This is printed only when the scene asked to quit, not when input simply ran out.
        if (Host.QuitRequested) Console.WriteLine("quit");
    }

    static void Run(string command, string arg)
    {
        switch (command)
        {
            case "": break;
            case "wait": Host.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            case "tap": Tap(Point(arg)); break;
            // Each Tap takes two frames, and one more frame separates the taps, so a double tap
            // spans five frames.
            case "doubletap": Tap(Point(arg)); Host.Frame(); Tap(Point(arg)); break;
            case "drag": Drag(arg); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(arg)); Host.Frame(); break;
            case "type":
                if (!TouchScreenKeyboard.visible) { Console.WriteLine("keyboard: not open"); break; }
                TouchScreenKeyboard.current.text = arg;
                Host.Frame();
                break;
            // This works like the Java side's message. "send onGamecenter 1" calls
            // onGamecenter("1") on the ADControl object; a method given with no argument receives
            // the empty string.
            case "send":
                string[] parts = arg.Split(' ', 2);
                Scene.ADObject.SendMessage(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                Host.Frame();
                break;
            case "audio": Audio(arg); break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
    }

    /// <summary>
    /// The path goes to GameObject.Find, which finds only active objects, so an inactive or missing
    /// target throws. A box collider's centre is preferred over the pivot because the colliders are
    /// what the UI hit test uses.
    /// </summary>
    static Vector2 Point(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        var box = go.GetComponent<BoxCollider>();
        Vector3 world = box == null ? go.transform.position : go.transform.TransformPoint(box.center);
        return Camera.main.WorldToScreenPoint(world);
    }

    static void Tap(Vector2 screen)
    {
        // The finger is held for one frame and lifted on the next, so the press and the release
        // land in separate updates.
        Input.SetFinger(screen);
        Host.Frame();
        Input.ReleaseFinger();
        Host.Frame();
    }

    /// <summary>Touch the object, move by DX,DY world units over 10 frames, release.</summary>
    static void Drag(string arg)
    {
        // The argument is "path DX DY", split on every space, so the path itself must contain no
        // spaces.
        string[] a = arg.Split(' ');
        Vector2 start = Point(a[0]);
        // An orthographic camera shows 2·orthographicSize world units across Screen.height pixels.
        // With height 1920 and size 9.6 that is 100 px per unit, so "drag x 0 -5" moves 50 px per
        // frame and 500 px in all.
        float ppu = Screen.height / (2 * Camera.main.orthographicSize);
        Vector2 step = new Vector2(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture)) * (ppu / 10);
        Input.SetFinger(start);
        Host.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetFinger(start + step * i);
            Host.Frame();
        }
        Input.ReleaseFinger();
        Host.Frame();
    }

    static void Show()
    {
        foreach (GameObject root in Host.SceneObjects) Show(root);
    }

    static void Show(GameObject go)
    {
        // An inactive object is skipped together with its whole subtree, because the return comes
        // before the recursion into children.
        if (!go.activeSelf) return;
        Vector3 p = go.transform.position;
        string line = Host.PathOf(go) + " at=" + p.x.ToString("0.##") + "," + p.y.ToString("0.##");
        var text = go.GetComponent<TextMeshPro>();
        if (text != null && text.text.Length > 0) line += " text=\"" + text.text + "\"";
        var sprite = go.GetComponent<tk2dBaseSprite>();
        if (sprite != null && sprite.spriteName.Length > 0) line += " sprite=" + sprite.spriteName;
        var anim = go.GetComponent<tk2dSpriteAnimator>();
        if (anim != null) line += " frame=" + anim.CurrentFrame;
        var image = go.GetComponent<RawImage>();
        if (image != null && image.texture != null) line += " texture=" + image.texture.name;
        Console.WriteLine(line);
        foreach (Transform child in go.transform) Show(child.gameObject);
    }

    /// <summary>A call on AudioManagerScript.getInstance(), the sound API's short example.</summary>
    static void Audio(string arg)
    {
        string[] a = arg.Split(' ', 2);
        // The first public method with that name is used, even if the name has overloads. An
        // unknown name makes First throw, which is printed as an error.
        MethodInfo m = typeof(AudioManagerScript).GetMethods().First(x => x.Name == a[0]);
        object[] args = m.GetParameters().Select(p =>
        {
            // Every int, bool or string parameter gets the same single value from the line. Asset
            // parameters get generated blank clips instead.
            string v = a.Length > 1 ? a[1] : string.Empty;
            if (p.ParameterType == typeof(int)) return int.Parse(v);
            if (p.ParameterType == typeof(bool)) return bool.Parse(v);
            if (p.ParameterType == typeof(AssetBundle)) return Scene.EffectBundle();
            if (p.ParameterType == typeof(UnityEngine.Object[])) return Scene.CanvasClips();
            if (p.ParameterType == typeof(AudioClip)) return Scene.BlankClip(v);
            return (object)v;
        }).ToArray();
        m.Invoke(AudioManagerScript.getInstance(), args);
        Host.Frame();
    }
}
