// Stand-in for the engine's Resources: data files from <output>/Resources as TextAssets; art that does not exist comes back as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Host;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        // Set by the host: the names of the assets a folder of missing art holds, each a blank placeholder.
        public static readonly Dictionary<string, string[]> Folders = new Dictionary<string, string[]>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            var asset = Make(path, systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Art that does not exist: the placeholders the host names for the folder, else one blank placeholder stands for its assets.
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object))
                return Folders.TryGetValue(path, out var names) ? names.Select(n => Load<T>(path + "/" + n)).ToArray() : new[] { Load<T>(path) };
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => Load<T>(Path.GetRelativePath(Root, Path.ChangeExtension(f, null)).Replace('\\', '/')))
                .Where(a => a != null).ToArray();
        }

        static Object Make(string path, Type type)
        {
            var last = path.Substring(path.LastIndexOf('/') + 1);
            var file = DataFile(path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && file != null) return new TextAsset(File.ReadAllBytes(file)) { name = last };
            if (type == typeof(TextAsset) || type.IsAbstract) return null;
            // The game's sounds all stand in Sounds folders: an untyped load there is a clip.
            if (type == typeof(Object) && path.Contains("Sounds/")) type = typeof(AudioClip);
            // Untyped loads are prefabs or art; a blank prefab serves the callers that keep the result as an Object or GameObject.
            if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(last, true) { placeholder = true };
            if (typeof(Component).IsAssignableFrom(type))
                return new GameObject(last, true, type == typeof(RectTransform)) { placeholder = true }.AddComponent(type);
            // A sprite always has a texture: a blank one named like it; a clip always has samples: one of silence.
            var placeholder = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1) { name = last }, new Rect(0f, 0f, 1f, 1f), Vector2.zero)
                : type == typeof(AudioClip) ? new AudioClip(last, 1, 1, 44100)
                : (Object)Activator.CreateInstance(type, true);
            placeholder.name = last;
            if (placeholder is ScriptableObject)
            {
                SceneFields.FillAsset(placeholder);
                // A data asset shipped as a JSON file holds its serialized fields.
                if (file != null) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), placeholder);
            }
            return placeholder;
        }

        static string DataFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
        }
    }
}
