// Stand-in for the Unity engine's camera, renderers, colliders, physics raycasts, textures
// (real PNG decoding and encoding through StbImageSharp / StbImageWriteSharp) and sprites.
// Nothing is drawn: a renderer only has bounds that the camera can see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 9.6f;

        public static Camera main
        {
            get
            {
                // Takes whatever camera the tagged object carries, enabled or not, whereas Unity's
                // Camera.main considers only enabled cameras tagged MainCamera.
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            // Always aims along +z from the camera's depth, whatever the camera's rotation,
            // whereas Unity aims the ray along the camera's view.
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), new Vector3(0, 0, 1));
        }

        internal bool Sees(Renderer r)
        {
            Vector3 c = transform.position, min = r.boundsMin, max = r.boundsMax;
            float h = orthographicSize, w = h * aspect;
            return max.x >= c.x - w && min.x <= c.x + w && max.y >= c.y - h && min.y <= c.y + h;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName = "Default";
        /// <summary>The local size of what is drawn, for the camera's visibility test.</summary>
        public Vector3 size = Vector3.one;

        internal Vector3 boundsMin { get { return transform.position - Half; } }
        internal Vector3 boundsMax { get { return transform.position + Half; } }
        Vector3 Half
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public static class SortingLayer
    {
        static readonly List<string> layers = new List<string> { "Default" };
        public static int NameToID(string name)
        {
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Where a ray along z enters the box, if it hits.</summary>
        internal bool Hit(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 mid = transform.position + Vector3.Scale(center, s);
            Vector3 half = Vector3.Scale(size, s) * 0.5f;
            float hx = Math.Abs(half.x), hy = Math.Abs(half.y), hz = Math.Abs(half.z);
            distance = (mid.z - hz) - ray.origin.z;
            return Math.Abs(ray.origin.x - mid.x) <= hx && Math.Abs(ray.origin.y - mid.y) <= hy && mid.z + hz >= ray.origin.z;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider of an active object that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            bool any = false;
            foreach (GameObject go in Host.all)
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                // Only BoxColliders are tested, and a box holding the ray's origin still counts,
                // with a negative distance, whereas Unity's Raycast tests every collider type and
                // ignores colliders the origin is inside.
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled || !box.Hit(ray, out float d)) continue;
                    if (!any || d < hit.distance)
                    {
                        any = true;
                        hit = new RaycastHit { collider = box, distance = d, point = ray.origin + ray.direction * d };
                    }
                }
            }
            return any;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] rgba;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            rgba = new byte[width * height * 4];
        }

        /// <summary>Decodes PNG or JPEG bytes into this texture.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width;
                height = img.Height;
                rgba = img.Data;
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Keeps only the texture and its name and ignores rect and pivot, unlike Unity, which
            // cuts the sprite from that rect around that pivot.
            return new Sprite { texture = texture, name = texture.name };
        }
    }
}
