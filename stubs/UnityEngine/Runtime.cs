// Stand-in for Unity's runtime services (UnityEngine, .SceneManagement): time, log, random, prefs, input, scenes, rendering and 2D physics, plainly.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class PlayerPrefs
    {
        // Where they are kept between runs, as Unity keeps them; with none they are kept in memory only
        public static string FileName;
        internal static Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            if (FileName == null) return;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName)));
            System.IO.File.WriteAllText(FileName, System.Text.Json.JsonSerializer.Serialize(values));
        }

        // Back to the values last kept, if any
        internal static void Load()
        {
            values.Clear();
            if (FileName != null && System.IO.File.Exists(FileName))
                values = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(FileName));
        }
    }

    public static class Resources
    {
        // Every object of the world, active or not.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only the engine's components are searched, so loaded assets such as sprites and
            // textures are never returned, unlike Unity, which also lists assets.
            foreach (Component c in Engine.Components(true))
                if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public static class Input
    {
        internal static HashSet<int> buttons = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        /// <summary>
        /// The load type is not stored, while Unity uses it to choose whether the method runs
        /// before or after the first scene loads.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Halo : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera[] allCameras
        {
            get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); }
        }

        // No projection here: screen and world points are the same.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    public static class Physics2D
    {
        // The collider whose box around its object holds the point, nearest the camera (lowest z; the last drawn of equals).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            BoxCollider2D best = null;
            // The direction is ignored and only BoxCollider2D counts, unlike Unity, which casts
            // along the direction and tests every kind of 2D collider.
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                Vector3 p = box.transform.position;
                if (!box.enabled || Math.Abs(origin.x - p.x) > box.size.x / 2 || Math.Abs(origin.y - p.y) > box.size.y / 2) continue;
                if (best == null || p.z <= best.transform.position.z) best = box;
            }
            return new RaycastHit2D { collider = best };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // The host registers how each scene is built (Unity would load it from the editor's file).
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        // Takes effect at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { pending = sceneName; }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject root in Engine.roots.ToArray())
                if (!root.keep) Engine.DestroyNow(root);
            Engine.building++;
            try { builders[name](); }
            finally { Engine.building--; }
            Engine.WakeAll();
            if (sceneLoaded == null) return;
            // Handlers always get Single, since the requested mode was dropped and the old roots
            // were cleared; Unity keeps the loaded scenes for Additive and reports that mode.
            foreach (Delegate handler in sceneLoaded.GetInvocationList())
                Engine.Call(() => ((UnityAction<Scene, LoadSceneMode>)handler)(new Scene { name = name }, LoadSceneMode.Single));
        }
    }
}
