// Stand-in for the rest of Unity that the scripts call: Application, PlayerPrefs (a file in the
// data folder), Debug, Input, Screen, Camera, Physics2D, Collider2D, Animator, audio,
// SpriteRenderer, Sprite, Texture2D and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get { return Host.DataPath; } }

        public static void LoadLevel(string name) { Host.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            Host.pendingLoads.Add(op);
            return op;
        }

        public static void Quit()
        {
            Host.Print("[app] quit");
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url) { Host.Print("[app] open url " + url); }

        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Host.DataPath, filename);
            // Every screenshot is the same blank 1x1 PNG in this stub, whereas Unity saves the
            // rendered screen.
            File.WriteAllBytes(path, Texture2D.BlankPng);
            Host.Print("[app] screenshot " + filename);
        }
    }

    /// <summary>Kept in prefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Host.DataPath, "prefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("[log] " + message); }
        public static void LogError(object message) { Host.Print("[error] " + message); }
        public static void LogException(Exception exception) { Host.Print("[exception] " + exception); }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Host.keysUp.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 here, while Unity reports the real display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera. Screen and world coordinates are the same here.</summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Unlike Unity's BoxCollider2D, which defaults to a 1 by 1 size and turns with its
        /// transform, this stub defaults to 100 by 100 and tests an axis-aligned box that ignores
        /// rotation.
        /// </summary>
        public Vector2 size = new Vector2(100, 100);

        internal bool OverlapPoint(Vector2 point)
        {
            var p = transform.position;
            var s = transform.localScale;
            return Math.Abs(point.x - p.x) <= size.x * Math.Abs(s.x) / 2 && Math.Abs(point.y - p.y) <= size.y * Math.Abs(s.y) / 2;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.OverlapPoint(point)).ToArray();
        }
    }

    public class Animator : Behaviour
    {
        public string playing;

        public void Play(string stateName)
        {
            // Play only records the state name in this stub, and no animation runs, unlike Unity.
            playing = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        /// <summary>
        /// Playback is only printed here, while Unity plays the clip.
        /// </summary>
        public void Play()
        {
            Host.Print(string.Format("[audio] play {0} (volume {1})", clip != null ? clip.name : name, volume));
        }

        public void PlayOneShot(AudioClip clip)
        {
            Host.Print(string.Format("[audio] one shot {0} (volume {1})", clip != null ? clip.name : "none", volume));
        }

        public void Stop()
        {
            Host.Print(string.Format("[audio] stop {0}", clip != null ? clip.name : name));
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored in this stub, and the sprite only takes the texture's
            // name.
            return new Sprite { name = texture.name };
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }

    public class Texture2D : Object
    {
        /// <summary>A 1x1 blank PNG: the placeholder for every picture.</summary>
        public static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "texture"; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Takes the size from a PNG header; anything else is refused.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            name = "png " + width + "x" + height;
            return true;
        }

        /// <summary>
        /// ReadPixels is empty in this stub, while Unity copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG() { return BlankPng; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute(int lines) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
