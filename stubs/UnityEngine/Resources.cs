// Stand-in for Unity's Resources: each asset is a JSON file under the Resources folder beside the
// program, {"type": ..., field: value, ...}; a prefab is {"type": "GameObject", "components": [...]}.
// Sprite and audio clip fields name a blank placeholder; a field of an asset type names that asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// T may be any class here, while Unity requires T to derive from Object.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            var asset = LoadAsset(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return asset as T;
        }

        public static T[] LoadAll<T>(string path) where T : class
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.GetRelativePath(Root, f).Replace('\\', '/').Replace(".json", "")))
                .Where(a => a != null).ToArray();
        }

        static Object LoadAsset(string path)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var root = doc.RootElement;
                var type = FindType(root.GetProperty("type").GetString());
                if (type == typeof(GameObject))
                {
                    Host.BuildingAssets = true;
                    try
                    {
                        var go = new GameObject(root.TryGetProperty("name", out var n) ? n.GetString() : Path.GetFileName(path), true);
                        loaded[path] = go;
                        foreach (var c in root.GetProperty("components").EnumerateArray())
                        {
                            var component = go.AddComponent(FindType(c.GetProperty("type").GetString()));
                            Fill(component, c);
                        }
                        return go;
                    }
                    finally { Host.BuildingAssets = false; }
                }
                var obj = (Object)Activator.CreateInstance(type, true);
                obj.name = Path.GetFileName(path);
                loaded[path] = obj;
                Fill(obj, root);
                return obj;
            }
        }

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .First(t => t.Name == name || t.FullName == name);
        }

        static void Fill(object target, JsonElement json)
        {
            var fields = Host.SerializedFields(target.GetType()).ToList();
            foreach (var property in json.EnumerateObject())
            {
                var field = fields.FirstOrDefault(f => f.Name == property.Name);
                if (field != null) field.SetValue(target, Convert(property.Value, field.FieldType));
            }
        }

        static object Convert(JsonElement value, Type type)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(int)) return value.GetInt32();
            if (type == typeof(long)) return value.GetInt64();
            if (type == typeof(float)) return value.GetSingle();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, value.GetString());
            if (type == typeof(Color))
            {
                var c = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
            }
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                var c = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                var v = new Vector3(c[0], c[1], c.Length > 2 ? c[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in value.EnumerateArray()) list.Add(Convert(item, element));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
                {
                    var asset = LoadAsset(value.GetString());
                    return asset is GameObject go && type != typeof(GameObject) ? go.GetComponent(type) : asset;
                }
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = value.GetString();
                return placeholder;
            }
            var obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Fill(obj, value);
            return obj;
        }
    }
}
