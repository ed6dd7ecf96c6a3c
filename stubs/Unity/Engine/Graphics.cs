// Stand-in for Unity's graphics, animation, physics and input types: plain data that keeps what the
// scripts set (sprites, pixels, renderer flags, animator triggers), nothing is drawn. Cameras map
// world and screen points, and a ray finds the box colliders it passes.
using System;
using System.Linq;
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
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>Drawn by the main camera: enabled, active, a sprite to draw, and in front of the camera within the screen.</summary>
        public bool isVisible
        {
            get
            {
                SpriteRenderer s = this as SpriteRenderer;
                Camera c = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || (s != null && s.sprite == null) || c == null) { return false; }
                Vector3 p = c.WorldToScreenPoint(transform.position);
                return p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
            }
        }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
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
        /// <summary>The first enabled camera tagged MainCamera in the loaded scenes, from the cameras the engine keeps.</summary>
        public static Camera main
        {
            get
            {
                var loaded = SceneManagement.SceneManager.Loaded();
                return Simulator.tracked.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.tag == "MainCamera"
                    && c.gameObject.activeInHierarchy && loaded.Contains(c.transform.root.gameObject.scene));
            }
        }
        public float depth;
        public bool orthographic;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;
        public Vector3 transparencySortAxis;
        // Half the screen's height spans orthographicSize world units, or the half field of view at a distance of one.
        float Scale(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360); }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 p = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
            float h = Screen.height / 2f, s = h / Scale(p.z);
            return new Vector3(Screen.width / 2f + p.x * s, h + p.y * s, p.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Screen.height / 2f, s = Scale(1) / h;
            Vector3 p = new Vector3((position.x - Screen.width / 2f) * s, (position.y - h) * s, 0);
            Quaternion r = transform.rotation;
            if (orthographic) { return new Ray(transform.position + r * p, r * Vector3.forward); }
            return new Ray(transform.position, (r * (p + Vector3.forward)).normalized);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
}

namespace UnityEngine
{
    public class Material : Object { }

    public class RenderTexture : Texture { }

    public static class Graphics
    {
        /// <summary>Nothing is drawn: the source is taken as the destination's picture.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>Plain bounds: a point on the collider's position.</summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) { return transform.position; }
    }

    /// <summary>A box around its center (from the object's position) of its size, unturned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The nearest active box on the mask's layers that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (BoxCollider box in Simulator.tracked.OfType<BoxCollider>())
            {
                if (box.destroyed || !box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) { continue; }
                Vector3 c = box.transform.position + box.center, o = ray.origin, d = ray.direction;
                float[] lo = { c.x - box.size.x / 2, c.y - box.size.y / 2, c.z - box.size.z / 2 }, hi = { c.x + box.size.x / 2, c.y + box.size.y / 2, c.z + box.size.z / 2 };
                float[] from = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
                float enter = 0, exit = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-7f)
                    {
                        if (from[i] < lo[i] || from[i] > hi[i]) { exit = -1; }
                        continue;
                    }
                    float a = (lo[i] - from[i]) / dir[i], b = (hi[i] - from[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter > exit || enter > nearest) { continue; }
                nearest = enter;
                hitInfo = new RaycastHit { transform = box.transform, point = o + d * enter };
            }
            return hitInfo.transform != null;
        }
    }

    /// <summary>The pointer, as the host sets it.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount;
        public static bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
    }

    /// <summary>
    /// Keeps the state played and the triggers set (nothing is drawn); a state starts when the
    /// animator is made, or played. The host adds the clips' animation events: each runs a time
    /// after its trigger is set, or after the object is enabled.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> triggerCounts = new Dictionary<string, int>();
        int state;
        float started = Time.time;
        /// <summary>The length of the clip playing, in seconds; the host sets it.</summary>
        public float length = 1f;
        readonly List<KeyValuePair<string, KeyValuePair<float, Action>>> events = new List<KeyValuePair<string, KeyValuePair<float, Action>>>();
        readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();
        bool wasActive;

        public void SetTrigger(string name)
        {
            triggerCounts.TryGetValue(name, out int n);
            triggerCounts[name] = n + 1;
            Fire(name);
        }
        public void Play(int stateNameHash, int layer, float normalizedTime) { state = stateNameHash; started = Time.time - normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = state, normalizedTime = (Time.time - started) / length };
        }

        /// <summary>An animation event: the action runs time seconds after the trigger ("" for the object being enabled).</summary>
        public void AddEvent(string trigger, float time, Action action)
        {
            events.Add(new KeyValuePair<string, KeyValuePair<float, Action>>(trigger, new KeyValuePair<float, Action>(time, action)));
            if (!Simulator.frameHooks.Contains(Tick)) { Simulator.frameHooks.Add(Tick); }
        }

        void Fire(string trigger)
        {
            foreach (var e in events) { if (e.Key == trigger) { due.Add(new KeyValuePair<float, Action>(Time.time + e.Value.Key, e.Value.Value)); } }
        }

        void Tick()
        {
            if (destroyed) { Simulator.frameHooks.Remove(Tick); return; }
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive) { started = Time.time; Fire(""); }
            // A disabled object's clip stops, and its pending events with it.
            if (!active) { due.Clear(); }
            wasActive = active;
            foreach (var d in due.ToArray())
            {
                if (d.Key <= Time.time && active) { due.Remove(d); d.Value(); }
            }
        }
    }

    /// <summary>The legacy Animation: a clip plays for one second after the object is enabled.</summary>
    public class Animation : Behaviour
    {
        internal float started = -1;
        public bool IsPlaying(string name) { return started >= 0 && Time.time - started < 1f; }
        public void Play() { started = Time.time; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { isPlaying = false; }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}
