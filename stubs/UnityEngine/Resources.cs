// Stands in for the engine's UnityEngine.Resources (loads src/Resources data: .txt as TextAsset, .json into ScriptableObjects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Loads assets from the Resources folder beside the program; art (prefabs, textures...) is not there and loads as null.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        /// <summary>The folder read: "Resources" beside the running assembly.</summary>
        public static string RootFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>The asset at path (a text file as TextAsset), or null.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The asset at path of type T, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The asset at path of the type: path.txt as a TextAsset, path.json into a ScriptableObject of the type (asked untyped: of the class its "m_Script" key names, else the class named like the file); null when absent. Loaded once.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object cached;
            if (s_cache.TryGetValue(path, out cached) && cached != null && systemTypeInstance.IsInstanceOfType(cached))
            {
                return cached;
            }
            Object asset = LoadFile(path, systemTypeInstance);
            if (asset != null)
            {
                s_cache[path] = asset;
            }
            return asset;
        }

        /// <summary>Every asset of type T in the folder (its .json/.txt files and the host's assets there), or an empty array.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(RootFolder, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    T asset = Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(file)).Replace('\\', '/'));
                    if (asset != null && !found.Contains(asset))
                    {
                        found.Add(asset);
                    }
                }
            }
            foreach (KeyValuePair<string, Object> entry in s_cache)
            {
                T asset = entry.Value as T;
                if (asset != null && entry.Key.StartsWith(path + "/") && !found.Contains(asset))
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        internal static void Reset()
        {
            s_cache.Clear();
        }

        internal static void Add(string path, Object asset)
        {
            s_cache[path] = asset;
        }

        private static Object LoadFile(string path, Type type)
        {
            string basePath = Path.Combine(RootFolder, path);
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in new[] { ".txt", ".bytes", ".json", ".xml" })
                {
                    if (File.Exists(basePath + extension) && (extension == ".txt" || type == typeof(TextAsset)))
                    {
                        return new TextAsset(name, File.ReadAllBytes(basePath + extension));
                    }
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (!File.Exists(basePath + ".json"))
            {
                return null;
            }
            ScriptableObject asset;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(basePath + ".json"), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                {
                    // Asked untyped: the asset's class is its "m_Script" key, else the file's name.
                    JsonElement script;
                    Type named = EngineHost.FindType(document.RootElement.TryGetProperty("m_Script", out script) ? script.GetString() : name);
                    if (named == null || !type.IsAssignableFrom(named) || !typeof(ScriptableObject).IsAssignableFrom(named) || named.IsAbstract)
                    {
                        return null;
                    }
                    type = named;
                }
                asset = ScriptableObject.Construct(type);
                asset.name = name;
                Fill(asset, type, document.RootElement);
            }
            asset.SendLifecycle("Awake");
            asset.SendLifecycle("OnEnable");
            return asset;
        }

        /// <summary>Fills the serialised fields of target (in place) from the JSON object's keys.</summary>
        private static void Fill(object target, Type type, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement value;
                    if (!Object.IsSerializedField(field) || typeof(Object).IsAssignableFrom(field.FieldType) || !json.TryGetProperty(field.Name, out value))
                    {
                        continue;
                    }
                    field.SetValue(target, Convert(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        /// <summary>The JSON value as the field type; nested objects and lists are filled in place when they exist.</summary>
        private static object Convert(JsonElement json, Type type, object current)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0 : json.GetBoolean();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, json.GetArrayLength());
                int index = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    array.SetValue(Convert(item, elementType, null), index++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = current as IList ?? (IList)Activator.CreateInstance(type);
                list.Clear();
                Type elementType = type.GetGenericArguments()[0];
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Convert(item, elementType, null));
                }
                return list;
            }
            if (type.IsInterface || type.IsAbstract)
            {
                return current;
            }
            object nested = current ?? Create(type);
            Fill(nested, type, json);
            return nested;
        }

        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
