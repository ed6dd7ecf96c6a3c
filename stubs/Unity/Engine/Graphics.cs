// Stand-in for Unity's graphics, animation, physics and input types: plain data that keeps what the
// scripts set (sprites, pixels, renderer flags, animator triggers), nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32 }
    public enum FilterMode { Point, Bilinear }
    public enum TransparencySortMode { Default, CustomAxis }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public static class Screen
    {
        public static int width = 750;
        public static int height = 1334;
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) { return c; }
                }
                return null;
            }
        }
        public float depth;
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;
        public Vector3 transparencySortAxis;
        /// <summary>Plain: world units are screen pixels around the camera's position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position - new Vector3(Screen.width / 2f, Screen.height / 2f, 0) + transform.position, Vector3.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }
}
