// Stand-in for Unity: Resources.Load reading the text prefabs and placeholder images shipped in the
// program's Resources folder, and the serialized fields that prefabs set and Instantiate copies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>Resources/PATH.prefab as a prefab outside the scene, or Resources/PATH.png as a blank texture; null when neither exists.</summary>
        public static Object Load(string path)
        {
            Object found;
            if (_loaded.TryGetValue(path, out found)) return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only a .prefab text file or a .png is found here, and a .png gives a Texture that
            // holds nothing but its name, while Unity's Resources.Load returns any imported asset
            // under a Resources folder with its content loaded.
            if (File.Exists(file + ".prefab"))
                found = Prefab(File.ReadAllLines(file + ".prefab"), Path.GetFileName(path));
            else if (File.Exists(file + ".png"))
                found = new Texture { name = Path.GetFileName(path) };
            return _loaded[path] = found;
        }

        /// <summary>One line a component ("Type field=value ..."), or tag, layer or child; a child's
        /// own lines are indented two spaces under it.</summary>
        private static GameObject Prefab(string[] lines, string name)
        {
            var levels = new List<GameObject> { new GameObject(name, false) };
            var links = new List<Action>();
            foreach (string line in lines)
            {
                string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                GameObject go = levels[depth];
                if (words[0] == "tag") go.tag = words[1];
                else if (words[0] == "layer") go.layer = int.Parse(words[1]);
                else if (words[0] == "child")
                {
                    var child = new GameObject(words[1], false);
                    child.transform.parent = go.transform;
                    levels.RemoveRange(depth + 1, levels.Count - depth - 1);
                    levels.Add(child);
                }
                else
                {
                    Type type = Serialization.ComponentType(words[0]);
                    Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    foreach (string setting in words.Skip(1))
                    {
                        string[] pair = setting.Split('=');
                        Serialization.Set(component, pair[0].Split('.'), pair[1], links);
                    }
                }
            }
            foreach (Action link in links) link();
            return levels[0];
        }
    }

    /// <summary>The fields Unity serializes: public or [SerializeField], of the class and its bases.</summary>
    internal static class Serialization
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        internal static Type ComponentType(string name)
        {
            Type type;
            if (!_types.TryGetValue(name, out type))
                _types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsSerializable && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>As Unity does, serialized class fields left null get an instance, strings and arrays an empty one.</summary>
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(target, "");
                else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (IsSerializableClass(f.FieldType)) f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object obj) return map.TryGetValue(obj, out mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value == null || !IsSerializableClass(value.GetType())) return value;
            object inner = Activator.CreateInstance(value.GetType());
            CopyFields(value, inner, map);
            return inner;
        }

        /// <summary>Sets a field from a prefab line: a number, true/false, an enum member, a component
        /// type on the same object, or a sprite count; a.b sets a field of a serialized field.</summary>
        internal static void Set(object target, string[] path, string text, List<Action> links)
        {
            FieldInfo f = Fields(target.GetType()).First(x => x.Name == path[0]);
            if (path.Length > 1)
            {
                Set(f.GetValue(target), path.Skip(1).ToArray(), text, links);
                return;
            }
            Type type = f.FieldType;
            if (type == typeof(Sprite[]))
            {
                string owner = ((Component)target).name;
                // A sprite array comes from a count, each Sprite holding only a name such as
                // Owner_0 built from the component's object name, whereas Unity sprites refer to
                // regions of a texture.
                f.SetValue(target, Enumerable.Range(0, int.Parse(text)).Select(i => new Sprite { name = owner + "_" + i }).ToArray());
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                var component = (Component)target;
                links.Add(() => f.SetValue(target, component.gameObject.components.First(c => c.GetType().Name == text)));
            }
            else if (type.IsEnum) f.SetValue(target, Enum.Parse(type, text));
            else f.SetValue(target, Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
        }
    }
}
