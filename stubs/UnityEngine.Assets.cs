// Stand-in for Unity's assets and platform access (UnityEngine): Resources.Load from Resources/
// beside the build (prefabs as plain JSON, text assets, blank placeholders for clips, materials and
// sounds), JsonUtility through Newtonsoft.Json, PlayerPrefs in one file, WWW, Texture2D, Sprite,
// and AndroidJavaClass, which calls the static members of a loaded .NET type by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json reads more than Unity's JsonUtility does. It matches member names
        /// without regard to case and fills properties as well as fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The file Resources/path.* beside the build, or null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string folder = Path.GetDirectoryName(full);
                string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
                asset = file == null ? null
                    : typeof(T) == typeof(GameObject) ? Build(JObject.Parse(File.ReadAllText(file)), null)
                    : typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) }
                    : (Object)Activator.CreateInstance(typeof(T), true);
                if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
                loaded[key] = asset;
            }
            return asset as T;
        }

        /// <summary>
        /// A prefab: name, active, tag, position, euler, scale, components (type name to member
        /// values; for Animation, clip name to length) and children.
        /// </summary>
        static GameObject Build(JObject json, Transform parent)
        {
            var go = new GameObject((string)json["name"], true) { tag = (string)json["tag"] ?? "Untagged", active = (bool?)json["active"] ?? true };
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = (Vector3?)Value(json["position"], typeof(Vector3)) ?? Vector3.zero;
            go.transform.localEulerAngles = (Vector3?)Value(json["euler"], typeof(Vector3)) ?? Vector3.zero;
            go.transform.localScale = (Vector3?)Value(json["scale"], typeof(Vector3)) ?? Vector3.one;
            foreach (JProperty c in json["components"]?.Children<JProperty>() ?? Enumerable.Empty<JProperty>())
            {
                Type type = typeof(GameObject).Assembly.GetTypes().First(t => t.Name == c.Name && typeof(Component).IsAssignableFrom(t));
                Component component = type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
                foreach (JProperty member in ((JObject)c.Value).Properties())
                {
                    if (component is Animation animation)
                    {
                        animation.AddClip(new AnimationClip { name = member.Name, length = (float)member.Value }, member.Name);
                        animation.clip = animation.clip ?? animation[member.Name].clip;
                        continue;
                    }
                    PropertyInfo property = type.GetProperty(member.Name);
                    property.SetValue(component, Value(member.Value, property.PropertyType));
                }
            }
            foreach (JObject child in json["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>()) Build(child, go.transform);
            return go;
        }

        static object Value(JToken token, Type type)
        {
            if (token == null) return null;
            float[] v = type == typeof(Vector2) || type == typeof(Vector3) ? token.Select(x => (float)x).ToArray() : null;
            return v == null ? token.ToObject(type) : type == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v[2]);
        }
    }

    /// <summary>Kept in one JSON file in Application.persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> all => prefs ?? (prefs = File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>());

        public static string GetString(string key, string defaultValue) => all.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue) => all.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);

        static void Set(string key, object value)
        {
            all[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonConvert.SerializeObject(all));
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        internal Rect rect;
        /// <summary>
        /// The texture and pivot are ignored and only the rect is kept, whereas Unity builds the
        /// sprite's image from the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public sealed class WWWForm { }

    /// <summary>Reads file:// URLs from disk and asks others over HTTP, at once; a failure sets error.</summary>
    public sealed class WWW : IDisposable
    {
        byte[] bytes = new byte[0];

        public string error { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>A PNG's size, read from its header.</summary>
        public Texture2D texture => new Texture2D(bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19], bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring("file://".Length));
                else
                {
                    using var http = new HttpClient();
                    // A WWWForm always posts an empty body here, whereas Unity sends the form's
                    // fields.
                    HttpResponseMessage response = form == null ? http.GetAsync(url).Result : http.PostAsync(url, new ByteArrayContent(new byte[0])).Result;
                    bytes = response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public void Dispose() { }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>There is no Java side: the class is a loaded .NET type of that full name.</summary>
    public sealed class AndroidJavaClass : IDisposable
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

        object Invoke(string methodName, object[] args)
        {
            // The method is matched on the exact .NET runtime types of the arguments, with none of
            // the conversion to Java types that Unity makes, so each argument must already have
            // the parameter's type.
            MethodInfo method = type.GetMethod(methodName, Static, null, args.Select(a => a.GetType()).ToArray(), null)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(null, args);
        }

        public T GetStatic<T>(string fieldName) =>
            (T)(type.GetField(fieldName, Static) ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName)).GetValue(null);

        public void Dispose() { }
    }
}
