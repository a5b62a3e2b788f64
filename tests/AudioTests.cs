/*
 * Checks the audio script in two ways. AudioJobTests runs a whole app on an "audio ..." command
 * script and reads the "sound:" lines it prints. AudioRuleTests calls AudioManagerScript directly
 * on one shared ItselfAudio player and counts AudioSource components to watch effect sources
 * appear and go away. The rule tests depend on Exchange.effectSound and on the one-second clips
 * built in Player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioJobTests
{
    [Fact]
    public void AudioCommandsPlayEffectsMusicAndLaughs()
    {
        // Each script line is one command. The sound lines it yields are checked by position
        // below, so adding or removing a command that makes a sound shifts every later index.
        string output = new App().Run("audio playButton\naudio playSelectColorPen\nwait 0.5\naudio setEffectCommon\naudio playEffectCommon 3\n"
            + "audio playBG true\naudio playBG false\naudio playCanvas 1\naudio stopCanvas\naudio playInGaming true\nwait 8.1\naudio stopHaha\n"
            + "audio setEffectCanvas\naudio playCanvasWinInGaming 2\naudio playInGaming false\n");
        string[] sounds = output.Split('\n').Where(l => l.StartsWith("sound:")).ToArray();
        Assert.Equal("sound: play buttonPress on audio", sounds[0]);
        // playSelectColorPen gives three pen sounds in no fixed order. The clip names (third word
        // of each line) are sorted before being compared with pen1 to pen3.
        Assert.Equal(new[] { "pen1", "pen2", "pen3" }, sounds.Skip(1).Take(3).Select(l => l.Split(' ')[2]).OrderBy(n => n));
        // Indices 4 to 8 follow the commands in order: playEffectCommon 3 after setEffectCommon
        // plays back, playBG true and false loop and stop bg1, and playCanvas 1 and stopCanvas
        // loop and stop bg3.
        Assert.Equal(new[] { "sound: play back on audio", "sound: play bg1 (loop) on audio", "sound: stop bg1",
            "sound: play bg3 (loop) on audio", "sound: stop bg3" }, sounds.Skip(4).Take(5));
        // The laugh may be any of haha1 to haha6, so only the pattern is checked. Index 10 is
        // matched on its own and is not required to be the same clip.
        Assert.Matches("^sound: play haha[1-6] on audio$", sounds[9]);
        Assert.Matches("^sound: stop haha[1-6]$", sounds[10]);
        // Skip(11) also proves that nothing sounds after the canvas win: win2 plays, then
        // playInGaming false stops it.
        Assert.Equal(new[] { "sound: play win2 on audio", "sound: stop win2" }, sounds.Skip(11));
    }
}

[Collection("engine")]
public class AudioRuleTests
{
    /// <summary>
    /// Builds the tagged "audio" object only when none exists, and later calls reuse it. It gets a
    /// button clip and five effect clips, each 44100 samples at 44100 Hz, one second long, plus a
    /// background source. The player returned is whatever
    /// AudioManagerScript.getInstance().mainAudioScript holds.
    /// </summary>
    static ItselfAudio Player()
    {
        GameObject go = GameObject.FindGameObjectWithTag("audio");
        if (go == null)
        {
            go = new GameObject("audio") { tag = "audio" };
            var a = go.AddComponent<ItselfAudio>();
            a.buttonPress = AudioClip.Create("button", 44100, 1, 44100, false);
            a.effects = Enumerable.Range(1, 5).Select(i => AudioClip.Create("e" + i, 44100, 1, 44100, false)).ToArray();
            a.m_AudioBG = go.AddComponent<AudioSource>();
            a.m_AudioBG.clip = a.buttonPress;
        }
        return AudioManagerScript.getInstance().mainAudioScript;
    }

    /// <summary>
    /// The background source is counted too, so tests compare with a count taken first rather than
    /// a fixed number.
    /// </summary>
    static int Sources(ItselfAudio a) { return a.gameObject.GetComponents<AudioSource>().Length; }

    [Fact]
    public void EffectsPlayOnlyWhileEffectSoundIsOne_MusicIgnoresIt_SourcesGoWhenTheClipEnds()
    {
        ItselfAudio a = Player();
        int before = Sources(a);
        try
        {
            // With effectSound 0, neither the button nor an effect adds a source, yet playBG still
            // starts the background source.
            Exchange.effectSound = 0;
            AudioManagerScript.getInstance().playButton();
            AudioManagerScript.getInstance().playEffectCommon(1);
            Assert.Equal(before, Sources(a));
            AudioManagerScript.getInstance().playBG(true);
            Assert.True(a.m_AudioBG.isPlaying);
            AudioManagerScript.getInstance().playBG(false);

            // Back at 1, the button adds one source. Host.Run(1.1f) goes just past the one-second
            // clip, and the count is back to the baseline.
            Exchange.effectSound = 1;
            AudioManagerScript.getInstance().playButton();
            Assert.Equal(before + 1, Sources(a));
            Host.Run(1.1f);
            Assert.Equal(before, Sources(a));
        }
        finally { Exchange.effectSound = 1; }
    }

    [Fact]
    public void EffectCommonKeepsOneSourcePerIndexUntilItEndsOrStops()
    {
        ItselfAudio a = Player();
        int before = Sources(a);
        AudioManagerScript.getInstance().playEffectCommon(2);
        // Playing index 2 twice still keeps one source for it, so these three calls add only two.
        AudioManagerScript.getInstance().playEffectCommon(2);
        AudioManagerScript.getInstance().playEffectCommon(3);
        Assert.Equal(before + 2, Sources(a));
        AudioManagerScript.getInstance().stopEffectCommon(2);
        // The count is read after Host.Frame(), so the stopped source only has to be gone by then.
        Host.Frame();
        Assert.Equal(before + 1, Sources(a));
        AudioManagerScript.getInstance().playEffectCommon(2);
        Assert.Equal(before + 2, Sources(a));
        Host.Run(1.1f);
        Assert.Equal(before, Sources(a));
        // Once every source has ended, index 3 starts again with a fresh source.
        AudioManagerScript.getInstance().playEffectCommon(3);
        Assert.Equal(before + 1, Sources(a));
        // Runs past the clip's end so that no source from this test is left on the shared object.
        Host.Run(1.1f);
    }
}
