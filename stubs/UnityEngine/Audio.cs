// Stand-in for the Unity engine's sound (AudioClip, AudioSource, AssetBundle) and UnityEngine.UI's
// RawImage and RectTransform. A source plays for its clip's length on the simulated clock and
// prints each play and stop with the clip's name; nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float reverbZoneMix = 1;
        float startAt = float.MaxValue;
        bool started;

        public bool isPlaying
        {
            get { return started && clip != null && (loop || Time.time < startAt + clip.length); }
        }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            Host.tickers.Remove(Tick);
            startAt = Time.time + delay;
            started = false;
            if (delay <= 0) Tick(); else Host.tickers.Add(Tick);
        }

        /// <summary>Starts the clip once its delay has passed.</summary>
        void Tick()
        {
            if (Time.time < startAt - 1e-4f) return;
            Host.tickers.Remove(Tick);
            if (clip == null) return;
            started = true;
            Console.WriteLine("sound: play " + clip.name + (loop ? " (loop)" : "") + " on " + gameObject.name);
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("sound: stop " + clip.name);
            Host.tickers.Remove(Tick);
            started = false;
            startAt = float.MaxValue;
        }

        internal override void OnDestroyed() { Stop(); }
    }

    /// <summary>A bundle of named assets.</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets;
        public AssetBundle(IEnumerable<Object> assets) { this.assets = assets.ToDictionary(a => a.name); }
        public Object LoadAsset(string name) { return assets.TryGetValue(name, out Object o) ? o : null; }
    }

    /// <summary>
    /// Derives from Component here, unlike Unity, where RectTransform is a Transform; sizeDelta is
    /// only stored.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Texture texture;
        float fromAlpha = 1, toAlpha = 1, fadeStart, fadeTime;

        public float alpha
        {
            get
            {
                float t = fadeTime <= 0 ? 1 : Mathf.Clamp01((Time.time - fadeStart) / fadeTime);
                return fromAlpha + (toAlpha - fromAlpha) * t;
            }
        }

        /// <summary>
        /// ignoreTimeScale is ignored and the fade follows the simulated clock; the alpha getter
        /// exists only here, since Unity keeps the faded alpha on the canvas renderer.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fromAlpha = this.alpha;
            toAlpha = alpha;
            fadeStart = Time.time;
            fadeTime = duration;
        }
    }
}
