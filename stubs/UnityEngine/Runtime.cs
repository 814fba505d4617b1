// Stand-in for Unity's runtime services (Time, Input, Screen, Cursor, Application, Debug,
// PlayerPrefs kept in a file, Resources reading Assets/Resources) and its state-only components
// (SpriteRenderer, Material, Sprite, Animator, Rigidbody2D, Camera, LineRenderer): written for this
// game from what it calls; nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = 0;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            // Time is the frame count times the latest step rather than a sum of real frame times,
            // so 60 frames at a step of 1/60 give exactly 1.
            time = (float)(frameCount * (double)step);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// The numeric values are 0 to 6 in this order, not Unity's (where Space is 32), so casts
        /// between KeyCode and int don't match Unity.
        /// </summary>
        None, Space, Escape, Q, Alpha1, Alpha2, Alpha3
    }

    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<int> queuedButtons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            up.Clear();
            queuedButtons.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        /// <summary>The key goes down in the next frame and up in the frame after.</summary>
        public static void PressKey(KeyCode key) => queued.Add(key);

        public static void PressMouseButton(int button) => queuedButtons.Add(button);

        internal static void BeginFrame()
        {
            up = down;
            down = queued;
            queued = new HashSet<KeyCode>();
            buttonsUp = buttonsDown;
            buttonsDown = queuedButtons;
            queuedButtons = new HashSet<int>();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives a read-only absolute path; here the path is relative to the working
        /// directory and can be set.
        /// </summary>
        public static string dataPath { get; set; } = "Assets";

        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Unity always logs a message; here Log writes only when EngineLoop.Verbose is set,
            // while LogError always writes.
            if (EngineLoop.Verbose)
            {
                EngineLoop.Out.WriteLine("[log] " + message);
            }
        }

        public static void LogError(object message) => EngineLoop.Out.WriteLine("[error] " + message);
    }

    /// <summary>Kept in a JSON file: each value is stored with its type, as Unity keeps them apart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static IReadOnlyDictionary<string, string> All => values;

        static void Set(string key, string typed)
        {
            values[key] = typed;
            // Every set, and every DeleteKey that removes a key, rewrites the file at once; Unity
            // keeps changes in memory until Save or a normal quit.
            Save();
        }

        static string Get(string key, char type) =>
            values.TryGetValue(key, out string v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value);
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, 'i'), out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            Object registered = EngineLoop.FindAsset(path);
            if (registered != null)
            {
                return type.IsInstanceOfType(registered) ? registered : null;
            }
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (type == typeof(TextAsset))
            {
                // Only a .json file is read as a TextAsset here; Unity also accepts other text
                // files such as .txt or .bytes.
                return File.Exists(file + ".json") ? new TextAsset(File.ReadAllText(file + ".json")) { name = Path.GetFileName(path) } : null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return File.Exists(file + ".asset") ? JsonUtility.FromJson(File.ReadAllText(file + ".asset"), type) : null;
            }
            // A Sprite or AudioClip is a blank object made even when no file exists, and the same
            // object comes back for each later load of that type and path; Unity returns null for
            // a missing asset.
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                string key = type.Name + ":" + path;
                if (!placeholders.TryGetValue(key, out Object blank))
                {
                    blank = (Object)Activator.CreateInstance(type, true);
                    blank.name = Path.GetFileName(path);
                    placeholders[key] = blank;
                }
                return blank;
            }
            return null;
        }
    }

    /// <summary>Reads and writes an object's serialized fields as JSON (System.Text.Json).</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string ToJson(object obj)
        {
            JsonObject json = new JsonObject();
            foreach (FieldInfo f in EngineLoop.SerializedFields(obj.GetType()))
            {
                json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
            }
            // The text is indented; Unity's ToJson without prettyPrint writes one compact line.
            return json.ToJsonString(options);
        }

        public static Object FromJson(string text, Type type)
        {
            // Unity's FromJson refuses ScriptableObject and MonoBehaviour types and needs
            // FromJsonOverwrite on an existing one; here a ScriptableObject is created and filled.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            JsonObject json = JsonNode.Parse(text).AsObject();
            foreach (FieldInfo f in EngineLoop.SerializedFields(type))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node))
                {
                    f.SetValue(obj, node?.Deserialize(f.FieldType, options));
                }
            }
            // Unity returns any type as an object; here a type not derived from UnityEngine.Object
            // is filled and then comes back as null.
            return obj as Object;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Material source)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public Material(string name) => this.name = name;

        public void SetFloat(string property, float value) => floats[property] = value;

        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        /// <summary>As in Unity, a material of its own is made on first read when none is set.</summary>
        public Material material
        {
            get => m_Material ?? (m_Material = new Material("Sprites-Default"));
            set => m_Material = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount;
        internal Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] points)
        {
            positions = points.ToArray();
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    /// <summary>There are no clips and no transition is ever running: a trigger, or a bool set
    /// true, names the state it asks for; a bool set false leaves that state.</summary>
    public class Animator : Behaviour
    {
        string state = string.Empty;

        public void SetTrigger(string name) => state = name;

        public void SetBool(string name, bool value)
        {
            if (value)
            {
                state = name;
            }
            else if (state == name)
            {
                state = string.Empty;
            }
        }

        /// <summary>
        /// Ignored here: integer parameters are not stored and never change the state, unlike
        /// Unity's Animator.
        /// </summary>
        public void SetInteger(string name, int value)
        {
        }

        /// <summary>
        /// The layer argument is ignored.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            // Always treats the camera as orthographic and unrotated: fieldOfView is never used,
            // unlike a perspective camera in Unity.
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unit, p.y + (screen.y - Screen.height / 2f) * unit, p.z + screen.z);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always returns true and ignores the camera and the rect's scale; Unity maps the
            // point through the rect's full transform and returns false when it can't reach the
            // rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
