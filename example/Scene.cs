// The host's part of the app's scene: builds the objects that the scene and its prefabs hold
// (only the children, components and serialized fields that the scripts use or Find) and wires
// the 2D Toolkit messages, as the scene file would. Art is left blank.
using System.Linq;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Scene
{
    /// <summary>
    /// Set by Build and used by Program's send command, so Build must run before any command.
    /// </summary>
    public static GameObject ADObject;

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so x, y and z are relative to the parent; a null
        // parent leaves the object at the root. The active flag is applied last, after the
        // position.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Unlike Make, the object is handed to Host.MakePrefab; these objects are the templates
    /// assigned to the scripts' Instantiate fields.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Host.MakePrefab(go);
        return go;
    }

    static void Box(GameObject go, float w, float h)
    {
        // Only width and height vary; every collider gets the same thin depth of 0.2.
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.2f);
    }

    static tk2dUIItem Item(GameObject go, GameObject target, string click, float w = 1.6f, float h = 1.2f)
    {
        // A collider that was added earlier keeps its size. Item then only wires the click message
        // to the method named on the target.
        if (go.GetComponent<BoxCollider>() == null) Box(go, w, h);
        var item = go.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = click;
        return item;
    }

    static TextMeshPro Text(GameObject parent, string name, string text, float x = 0, float y = 0)
    {
        // A z of -0.1 puts the text nearer the camera at z -10 than its parent. Sprites at -0.05
        // sit between the two.
        var t = Make(name, parent, x, y, -0.1f).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    static GameObject Sprite(string name, GameObject parent, string sprite, float x = 0, float y = 0, bool active = true)
    {
        var go = Make(name, parent, x, y, -0.05f, active);
        go.AddComponent<tk2dSprite>().spriteName = sprite;
        return go;
    }

    /// <summary>
    /// Returns the same object, so a call can wrap another, as in Anchor(Sprite(...)).
    /// </summary>
    static GameObject Anchor(GameObject go, float ax, float ay, float ox, float oy)
    {
        var a = go.AddComponent<tk2dCameraAnchor>();
        a.anchorPoint = new Vector2(ax, ay);
        a.anchorOffset = new Vector2(ox, oy);
        return go;
    }

    static GameObject Anchored(string name, GameObject parent, float ax, float ay, float ox, float oy, float z = 0)
    {
        var go = Make(name, parent, 0, 0, z);
        Anchor(go, ax, ay, ox, oy);
        return go;
    }

    static tk2dUIScrollableArea Area(GameObject go, tk2dUIScrollableArea.Axes axes, float visible, float w, float h)
    {
        Box(go, w, h);
        // The collider's centre is pushed back to z 0.3, behind the content, so the colliders of
        // children nearer the camera are hit first. registerPressFromChildren still lets the
        // area's item hear those presses.
        go.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.3f);
        go.AddComponent<tk2dUIItem>().registerPressFromChildren = true;
        var area = go.AddComponent<tk2dUIScrollableArea>();
        area.scrollAxes = axes;
        // The content container is a new child of the area named "content"; scrolled items go
        // under it.
        area.contentContainer = Make("content", go);
        area.VisibleAreaLength = visible;
        return area;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono clips at 44100 Hz with length in samples, so a 0.5 s clip has 22050 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AssetBundle EffectBundle()
    {
        // Five fixed names, then canvas1 to canvas12 and haha1 to haha6, make 23 clips of 0.5 s
        // each.
        var names = new[] { "1", "2", "back", "normal", "eraser" }
            .Concat(Enumerable.Range(1, 12).Select(i => "canvas" + i)).Concat(Enumerable.Range(1, 6).Select(i => "haha" + i));
        return new AssetBundle(names.Select(n => Clip(n, 0.5f)));
    }

    public static Object[] CanvasClips()
    {
        return new Object[] { Clip("win1", 1.2f), Clip("win2", 1.2f), Clip("win3", 1.2f), Clip("star", 0.8f) };
    }

    public static AudioClip BlankClip(string name) { return Clip(name, 1f); }

    public static void Build()
    {
        // The camera is made first; its MainCamera tag is what makes Camera.main, used by
        // Program's Point and Drag, find it.
        var cam = Make("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Make("LeanTouch", null).AddComponent<LeanTouch>();
        Make("tk2dUIManager", null).AddComponent<tk2dUIManager>();

        var locker = Make("locker", null, 0, 0, -9);
        locker.tag = "locker";
        // The 20×30 box covers the whole 10.8×19.2 view at z -9, just in front of the camera, but
        // starts disabled.
        Box(locker, 20, 30);
        locker.GetComponent<BoxCollider>().enabled = false;
        var masker = Make("masker", null, 0, 0, -8);
        masker.tag = "masker";
        masker.AddComponent<MeshRenderer>().enabled = false;
        masker.AddComponent<ItselfMask>();
        BuildAudio();
        var keys = Make("keyMonitor", null);
        keys.AddComponent<ItselfKeyMonitor>();
        keys.AddComponent<MessengerHelper>();
        ADObject = Make("ADControl", null);
        ADObject.AddComponent<ADControlInterface>();

        // The tile is built before home because every page receives it as tileInstantiate. Home is
        // built before the splash, which receives it as panelMain.
        var tile = BuildTile();
        var home = BuildHome(tile);
        BuildSplash(home);
    }

    static void BuildAudio()
    {
        var go = Make("audio", null);
        go.tag = "audio";
        var a = go.AddComponent<ItselfAudio>();
        // Each public AudioClip field of ItselfAudio gets its own 1 s clip named after the field.
        // The array fields are filled separately below.
        foreach (var f in typeof(ItselfAudio).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(a, Clip(f.Name, 1f));
        a.haha = Enumerable.Range(1, 6).Select(i => Clip("haha" + i, 2f)).ToArray();
        a.canvasButton = Enumerable.Range(1, 12).Select(i => Clip("canvasButton" + i, 1f)).ToArray();
        a.effects = Enumerable.Range(1, 5).Select(i => Clip("effect" + i, 1.5f)).ToArray();
        a.bg = Enumerable.Range(1, 3).Select(i => Clip("bg" + i, 30f)).ToArray();
        a.m_AudioBG = go.AddComponent<AudioSource>();
        // The background source starts on the first of the three 30 s clips and loops.
        a.m_AudioBG.clip = a.bg[0];
        a.m_AudioBG.loop = true;
        a.m_AudioPaint = go.AddComponent<AudioSource>();
        a.m_AudioPaint.clip = Clip("paint", 1f);
        a.GamingSource = go.AddComponent<AudioSource>();
    }

    static GameObject BuildTile()
    {
        var tile = Prefab("tile");
        tile.AddComponent<tk2dSprite>().spriteName = "tile";
        tile.AddComponent<MeshRenderer>().size = new Vector3(8.82f, 6.88f, 0);
        Box(tile, 8.82f, 6.88f);
        tile.AddComponent<tk2dUIItem>();
        tile.AddComponent<tk2dUITweenItem>();
        var t = tile.AddComponent<Tile>();
        t.title = Text(tile, "title", string.Empty, -0.6f, -2.9f).gameObject;
        // The RectTransform size of 7.2×0.82 bounds the title text inside the tile.
        t.title.AddComponent<RectTransform>().sizeDelta = new Vector2(7.2f, 0.82f);
        t.duration = Text(tile, "duration", string.Empty, 3.6f, -2.9f).gameObject;
        t.defaultIcon = Sprite("defaultIcon", tile, "default_icon", 0, 0.5f);
        t.defaultIcon.AddComponent<MeshRenderer>();
        // The icon starts inactive, so the default icon shows until an icon is set.
        t.icon = Make("icon", tile, 0, 0.5f, -0.1f, false);
        t.icon.AddComponent<RawImage>();
        t.icon.AddComponent<Canvas>();
        t.buttonPlay = Sprite("buttonPlay", tile, "play", 3.6f, 2.6f);
        t.buttonDel = Sprite("del", tile, "del", 3.9f, 2.9f, false);
        t.mask = Sprite("mask", tile, "mask");
        t.mask.AddComponent<MeshRenderer>();
        t.ad = Sprite("ad", tile, "ad", -3.9f, 2.9f, false);
        return tile;
    }

    static GameObject BuildHome(GameObject tile)
    {
        // Home sits at y 9.6 and its pages at local y -9.6, which places the pages at world y 0.
        var home = Make("home", null, 0, 9.6f, 0);
        var h = home.AddComponent<PanelHome>();
        h.buttonDownColor = new Color(1, 0.8f, 0.3f);
        h.title = Text(home, "title", string.Empty, 0, -1f).gameObject;
        h.title.tag = "title";
        Box(h.title, 4, 1.4f);
        h.buttonLeft = Sprite("buttonLeft", home, "button_info", -4.4f, -1f);
        Item(h.buttonLeft, home, "onButtonLeft");
        h.buttonRight = Sprite("buttonRight", home, "button_search", 4.4f, -1f);
        Item(h.buttonRight, home, "onButtonRight");
        h.up = Sprite("up", home, "up", 0, -2.4f);
        // The title bar parts are pulled 2 units nearer the camera, in front of the pages at local
        // z -1.
        foreach (var front in new[] { h.title, h.buttonLeft, h.buttonRight, h.up }) front.transform.localPosition += new Vector3(0, 0, -2);
        h.buttons = Enumerable.Range(1, 4).Select(i =>
        {
            // The tab x positions are -4.05 + (i-1)·2.7, giving -4.05, -1.35, 1.35 and 4.05,
            // evenly spread across the bar.
            var b = Sprite("b" + i, h.up, "tab" + i, -4.05f + (i - 1) * 2.7f, 0);
            b.AddComponent<tk2dSpriteAnimator>();
            Item(b, home, "onButtonDown", 2.6f, 1f);
            return b;
        }).ToArray();
        h.down = Anchored("down", home, 0.5f, 0, 0, 1.2f, -1.5f);
        h.pages = new GameObject[4];

        // All four pages start inactive; pages[i] is page i+1.
        var page1 = Make("page1", home, 0, -9.6f, -1, false);
        var area1 = Area(page1, tk2dUIScrollableArea.Axes.YAxis, 17f, 10.8f, 19.2f);
        area1.SendMessageTarget = page1;
        area1.SendMessageOnScrollMethodName = "onScroll";
        // Area already added a tk2dUIItem to page1, and here its down and up messages are sent to
        // page1 as well as the scroll messages.
        var item1 = page1.GetComponent<tk2dUIItem>();
        item1.sendMessageTarget = page1;
        item1.SendMessageOnDownMethodName = "OnFingerDown";
        item1.SendMessageOnUpMethodName = "OnFingerUp";
        var p1 = page1.AddComponent<Page1>();
        p1.tileInstantiate = tile;
        p1.loadingUp = Make("loadingUp", area1.contentContainer, 0, 9.2f);
        // The loading marker sits at the content's top at y 9.2 and, at the start, far below at y
        // -60.
        p1.loadingDown = Make("loadingDown", area1.contentContainer, 0, -60f);
        foreach (var l in new[] { p1.loadingUp, p1.loadingDown }) { Sprite("l1", l, "loading1"); Sprite("l2", l, "loading2"); }
        p1.buttonHome = Sprite("buttonHome", page1, "button_home", 4.3f, -8.3f);
        // The position is set again with z -2, because Sprite always gives z -0.05, which would
        // leave the button behind the page content.
        p1.buttonHome.transform.localPosition = new Vector3(4.3f, -8.3f, -2);
        Item(p1.buttonHome, page1, "onClickHome");
        h.pages[0] = page1;

        var page2 = Make("page2", home, 0, -9.6f, -1, false);
        Area(page2, tk2dUIScrollableArea.Axes.YAxis, 17f, 10.8f, 19.2f);
        var p2 = page2.AddComponent<Page2>();
        p2.tileInstantiate = tile;
        p2.classInstantiate = Prefab("class");
        // Each class prefab is its own horizontal scroll area, 10.8 wide with a visible length of
        // 4.41.
        Area(p2.classInstantiate, tk2dUIScrollableArea.Axes.XAxis, 4.41f, 10.8f, 4.8f);
        Text(p2.classInstantiate, "title", string.Empty, -3.8f, 2f);
        h.pages[1] = page2;

        // Pages 3 and 4 share one layout. Each gets a button bar "down_p3" or "down_p4" and an
        // empty-state sprite "down2_p3" or "down2_p4" under home's anchored down object. Their
        // second button plays all on page 3 and deletes all on page 4.
        for (int n = 3; n <= 4; n++)
        {
            var page = Make("page" + n, home, 0, -9.6f, -1, false);
            Area(page, tk2dUIScrollableArea.Axes.YAxis, 17f, 10.8f, 19.2f);
            var down = Make("down_p" + n, h.down, 0, 0, -0.5f);
            var del = Sprite("buttonDel", down, "del_button", -3.5f, 0);
            var second = Sprite(n == 3 ? "buttonPlay" : "buttonDelAll", down, n == 3 ? "play_button" : "delall_button", 3.5f, 0);
            Text(down, "title", n == 3 ? "删除" : "删除", -2.5f, 0);
            Sprite("b1", down, "del_anim", -3.5f, 0).AddComponent<tk2dSpriteAnimator>();
            Text(down, "title2", n == 3 ? "全部播放" : "全部删除", 2.2f, 0);
            Sprite("b2", down, "second_anim", 3.5f, 0).AddComponent<tk2dSpriteAnimator>();
            Item(del, page, "onButtonDel", 2.4f, 1.2f);
            Item(second, page, n == 3 ? "onButtonPlay" : "onButtonDelAll", 2.4f, 1.2f);
            var empty = Make("down2_p" + n, h.down, 0, 5, -0.5f);
            Sprite("empty", empty, "empty_p" + n);
            if (n == 3)
            {
                var p3 = page.AddComponent<Page3>();
                // Both pages take the colour from PanelHome, so the pressed colour is the same
                // everywhere.
                p3.buttonDown = h.buttonDownColor;
                p3.tileInstantiate = tile;
                p3.buttonDelete = del;
                p3.buttonPlay = second;
                p3.down = down;
                p3.down2 = empty;
            }
            else
            {
                var p4 = page.AddComponent<Page4>();
                p4.buttonDown = h.buttonDownColor;
                p4.tileInstantiate = tile;
                p4.buttonDelete = del;
                p4.buttonDeleteAll = second;
                p4.down = down;
                p4.down2 = empty;
            }
            h.pages[n - 1] = page;
        }

        // The three panels are prefabs that PanelHome gets as templates, not objects in the scene.
        h.panelExitInstantiate = BuildExit();
        h.panelSearchInstantiate = BuildSearch(tile);
        h.panelInfoInstantiate = BuildInfo();
        return home;
    }

    static GameObject BuildExit()
    {
        var root = Prefab("panelExit");
        // Panel depths run exit -5, info -4 and search -3, and the splash is at -6; a lower z is
        // nearer the camera at -10.
        root.transform.localPosition = new Vector3(0, 0, -5);
        Box(root, 10.8f, 19.2f);
        var e = root.AddComponent<PanelExit>();
        e.bg = Make("bg", root);
        e.bg.AddComponent<tk2dSlicedSprite>();
        e.title = Text(root, "title", string.Empty, 0, 4).gameObject;
        e.buttonQuit = Sprite("buttonQuit", root, "button_quit", -2, -4);
        Item(e.buttonQuit, root, "onButtonQuit", 3, 1.2f);
        e.buttonClose = Sprite("buttonClose", root, "button_close", 2, -4);
        Item(e.buttonClose, root, "onButtonClose", 3, 1.2f);
        // The image starts hidden while the cover is shown. Both fill a 6×4 hit box in the same
        // place, each with its own click method.
        e.image = Make("image", root, 0, 0, -0.1f, false);
        e.image.AddComponent<RawImage>();
        Item(e.image, root, "onButtonImage", 6, 4);
        e.cover = Make("cover", root, 0, 0, -0.2f);
        e.cover.AddComponent<RawImage>();
        Item(e.cover, root, "onButtonScene", 6, 4);
        e.pLeft = Make("pLeft", root, -3, -2);
        e.pTop = Make("pTop", root, 3, 2);
        e.ad = Sprite("ad", root, "ad", -2.8f, 1.8f, false);
        return root;
    }

    static GameObject BuildSearch(GameObject tile)
    {
        var root = Prefab("panelSearch");
        root.transform.localPosition = new Vector3(0, 0, -3);
        var s = root.AddComponent<PanelSearch>();
        s.page = Anchored("page", root, 0.5f, 1, 0, 0, -0.5f);
        var area = Area(root, tk2dUIScrollableArea.Axes.YAxis, 16.5f, 10.8f, 19.2f);
        // The content container is moved under the anchored page, so the scrolled items follow the
        // page's anchor while the area's collider stays on the root.
        area.contentContainer.transform.SetParent(s.page.transform);
        s.hint = Make("hint", s.page, 0, -9.2f, -0.5f);
        s.hintMask = Make("hintMask", s.page, 0, -2.3f, -0.4f);
        s.hintMask.AddComponent<MeshRenderer>();
        s.hintMask.AddComponent<tk2dUIMask>();
        var input = Make("input", s.page, 0.6f, -1f, -0.5f);
        Item(input, root, "onClickInput", 7, 1.2f);
        s.inputText = Text(input, "text", string.Empty);
        s.buttonBack = Anchor(Sprite("buttonBack", root, "button_back"), 0, 1, 0.8f, -1f);
        Item(s.buttonBack, root, "onClickBack");
        s.tileInstantiate = tile;
        s.buttonInstantiate = Prefab("button");
        s.buttonInstantiate.AddComponent<tk2dSlicedSprite>().spriteName = "chip";
        Box(s.buttonInstantiate, 1, 1.1f);
        s.buttonInstantiate.AddComponent<tk2dUIItem>();
        Sprite("dot", s.buttonInstantiate, "dot", 0, 0, false);
        Text(s.buttonInstantiate, "title", string.Empty);
        return root;
    }

    static GameObject BuildInfo()
    {
        var root = Prefab("panelInfo");
        root.transform.localPosition = new Vector3(0, 0, -4);
        Box(root, 10.8f, 19.2f);
        var p = root.AddComponent<PanelInfo>();
        p.panelItem = Make("panelItem", root, 0, 0, -0.2f);
        var block = Make("block", p.panelItem, 0, 2);
        Item(Sprite("button", block, "boy", 0, 4), root, "onClickRole", 2.4f, 2.4f);
        Text(block, "title", string.Empty, 0, 2.4f);
        string[] labels = { string.Empty, "游戏中心", "QQ群", "关于" };
        for (int i = 1; i <= 4; i++)
        {
            // The rows sit at y 0.06 - (i-1)·1.71, that is 0.06, -1.65, -3.36 and -5.07. The first
            // row's label is empty.
            var line = Sprite("line" + i, block, "flag5_boy", 0.39f, 0.06f - (i - 1) * 1.71f);
            Item(line, root, "onClickLine", 9, 1.5f);
            Sprite("flag", line, "flag" + i + "_boy", -3.8f, 0);
            Text(line, "title", labels[i - 1]);
        }
        p.panelAge = Make("panelAge", root, 0, 0, -0.6f);
        Box(p.panelAge, 10.8f, 19.2f);
        var ageBlock = Make("block", p.panelAge, 0, 0, -0.2f);
        // Both sex buttons send the same onClickSex message.
        Item(Sprite("buttonBoy", ageBlock, "boy", -2, 4), root, "onClickSex", 3, 3);
        Item(Sprite("buttonGirl", ageBlock, "girl", 2, 4), root, "onClickSex", 3, 3);
        string[] ages = { "3_4", "4_5", "5_6", "6" };
        for (int i = 0; i < ages.Length; i++)
        {
            // The four age buttons sit at x -3.6, -1.2, 1.2 and 3.6. Their labels come from the
            // keys, so "3_4" becomes "3-4" and "6" becomes "6+".
            var age = Make("age" + ages[i], ageBlock, -3.6f + i * 2.4f, -1);
            Item(age, root, "onClickAge", 2.2f, 1.6f);
            Text(age, "title", ages[i] == "6" ? "6+" : ages[i].Replace("_", "-"));
        }
        p.circle = Sprite("circle", ageBlock, "circle", 0, 0, false);
        p.circle2 = Sprite("circle2", ageBlock, "circle", 0, 0, false);
        p.buttonBack1 = Anchor(Sprite("buttonBack1", p.panelItem, "button_back"), 0, 1, 0.8f, -1f);
        Item(p.buttonBack1, root, "onClickBack");
        p.buttonBack2 = Anchor(Sprite("buttonBack2", p.panelAge, "button_back"), 0, 1, 0.8f, -1f);
        Item(p.buttonBack2, root, "onClickBack");
        // A full-screen, inactive info layer at z -1 in front of the panel's items; its click is
        // sent to root as onClickInfoButotn.
        p.info = Make("info", root, 0, 0, -1, false);
        Make("bg", p.info).AddComponent<tk2dSlicedSprite>();
        Item(p.info, root, "onClickInfoButotn", 10.8f, 19.2f);
        return root;
    }

    static void BuildSplash(GameObject home)
    {
        // The splash is an active scene object at z -6 with a full-screen box, so it sits in front
        // of home and catches touches from the start.
        var root = Make("splash", null, 0, 0, -6);
        Box(root, 10.8f, 19.2f);
        var s = root.AddComponent<PanelSplash>();
        s.panelMain = home;
        s.vTop = Sprite("vTop", root, "logo", 0, 5);
        s.down = Anchored("down", root, 0.5f, 0, 0, 1.5f);
        s.c1 = Sprite("c1", root, "cloud1", -2, 7);
        s.c2 = Sprite("c2", root, "cloud2", 2, 6);
    }
}
