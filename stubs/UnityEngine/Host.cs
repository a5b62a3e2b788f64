// Stand-in for the Unity player's frame loop: a simulated clock with a fixed step (no sleeping),
// Awake/Start/Update/OnGUI/OnBecameVisible/OnDestroy, coroutines, Invoke and end-of-frame
// Destroy. The host program (example/) drives it; the scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float at, MonoBehaviour mb, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<Action> tickers = new List<Action>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        static readonly Dictionary<(Type, string, bool), MethodInfo[]> methods = new Dictionary<(Type, string, bool), MethodInfo[]>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Marks a hierarchy as an asset (a prefab): out of the scene, no lifecycle.</summary>
        public static void MakePrefab(GameObject root) { MarkAsset(root); }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform c in go.transform.children) MarkAsset(c.gameObject);
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return all.Where(g => g.InScene && g.transform.parent == null).ToList(); }
        }

        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>Awakes every script of an active scene hierarchy that has not awoken yet.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    behaviours.Add(mb);
                    Call(mb, "Awake", null, false);
                    if (mb.enabled) Call(mb, "OnEnable", null, false);
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        static MethodInfo[] Find(Type type, string name, bool anyArgs)
        {
            if (methods.TryGetValue((type, name, anyArgs), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= (anyArgs ? 1 : 0)));
            return methods[(type, name, anyArgs)] = list.ToArray();
        }

        /// <summary>Calls a script's method by name, as Unity's messages do; exceptions are
        /// logged and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value, bool withValue)
        {
            MethodInfo[] found = Find(mb.GetType(), name, withValue);
            if (found.Length == 0) return false;
            MethodInfo m = found.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? found.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? (value == null ? found[0] : null);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value, including a Coroutine returned by StartCoroutine, waits
                // just one frame; Unity would wait for that coroutine to finish.
                co.waitUntil = top.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Step / 2;
                return;
            }
            coroutines.Remove(co);
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.gameObject.InScene; }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.time += Step;
            Time.frameCount++;
            Input.BeginFrame();
            var snapshot = behaviours.ToList();
            foreach (var mb in snapshot)
                if (Live(mb) && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start", null, false); }
            foreach (var mb in snapshot)
                if (Live(mb) && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null, false);
            foreach (var co in coroutines.ToList())
            {
                // A coroutine is dropped here only when its owner is destroyed; in Unity,
                // deactivating the owner's GameObject also stops it.
                if (co.owner.destroyed) coroutines.Remove(co);
                else if (Time.time >= co.waitUntil) Advance(co);
            }
            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(inv);
                if (Live(inv.mb)) Call(inv.mb, inv.method, null, false);
            }
            foreach (var tick in tickers.ToList()) tick();
            CheckVisibility();
            foreach (var mb in behaviours.ToList())
                if (Live(mb) && mb.isActiveAndEnabled) Call(mb, "OnGUI", null, false);
            DestroyPending();
            Input.EndFrame();
        }

        static void CheckVisibility()
        {
            // Only the main camera counts toward visibility here; Unity raises OnBecameVisible
            // when any camera sees the renderer, the scene view included.
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (GameObject go in all.ToList())
            {
                var r = go.GetComponent<Renderer>();
                if (r == null) continue;
                bool now = go.InScene && go.activeInHierarchy && r.enabled && cam.Sees(r);
                if (now && visible.Add(r))
                    foreach (var mb in go.GetComponents<MonoBehaviour>()) if (Live(mb)) Call(mb, "OnBecameVisible", null, false);
                if (!now) visible.Remove(r);
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go) DestroyTree(go, true);
                    else if (o is Component c) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            all.RemoveAll(g => g.destroyed);
        }

        static void DestroyComponent(Component c)
        {
            // Destroyed scripts get OnDestroy but no OnDisable; Unity calls OnDisable first on an
            // enabled script of an active object.
            if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null, false);
            c.OnDestroyed();
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject, false);
            if (detach) go.transform.SetParentLocal(null);
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Runs the loop for the given simulated time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
