// Stand-in for Unity: the scene's objects, message dispatch by name, Instantiate's copying, and the
// frame loop that the start hands the scene to, driven by input commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the named method of the most derived class that declares one, private ones included.</summary>
        internal static object Send(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            MethodInfo info;
            if (!_methods.TryGetValue((type, method), out info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methods[(type, method)] = info;
            }
            try
            {
                return info == null ? null : info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) c.Awaken();
            foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject);
        }

        /// <summary>Instantiate: copies the hierarchy, pointing references inside it at the copy's own parts.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Serialization.CopyFields(pair.Key, pair.Value, map);
            Awaken(copy);
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, true) { tag = original.tag, layer = original.layer };
            go.SetActive(original.activeSelf);
            go.transform.parent = parent;
            Transform from = original.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[original] = go;
            map[from] = to;
            foreach (Component c in original.components.Skip(1))
            {
                var added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.gameObject = go;
                go.components.Add(added);
                map[c] = added;
            }
            foreach (Transform child in from.children) Clone(child.gameObject, to, map);
            return go;
        }

        internal static IEnumerable<MonoBehaviour> Live(bool started)
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    if (go.activeInHierarchy && !b.isGone && b.enabled && b.awoken && b.started == started) yield return b;
        }

        internal static void ApplyDestroys()
        {
            foreach (Object obj in pendingDestroy.ToList())
            {
                if (obj is GameObject go) Remove(go);
                else if (obj is Component c && c.gameObject != null)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            pendingDestroy.Clear();
        }

        private static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }
    }

    /// <summary>Runs the scene a frame of 1/60 s at a time, as the input commands say.</summary>
    public static class FrameLoop
    {
        /// <summary>Commands, one a line: down NAME, up NAME, axis NAME VALUE, wait SECONDS, show; # starts a comment.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                switch (words[0])
                {
                    case "down": Input.Queue(words[1], true); break;
                    case "up": Input.Queue(words[1], false); break;
                    case "axis": Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
                    case "wait":
                        for (int i = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) Frame();
                        break;
                    case "show": Show(output); break;
                    default: output.WriteLine("unknown command: " + line); break;
                }
            }
        }

        /// <summary>One frame: Start, FixedUpdate on each fixed step, the physics step, Update, due invokes and coroutines, LateUpdate, then the destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Input.NextFrame();
            foreach (MonoBehaviour b in Scene.Live(false))
            {
                b.started = true;
                // The value Send returns is dropped, so a Start declared as an IEnumerator runs
                // none of its body in this stub, while Unity runs such a Start as a coroutine.
                Scene.Send(b, "Start");
            }
            // Fixed steps of 0.02 s, as many as fit into the time the frames have covered: 5 in every 6 frames.
            Time.inFixedStep = true;
            for (int step = (Time.frameCount - 1) * 5 / 6; step < Time.frameCount * 5 / 6; step++)
                foreach (MonoBehaviour b in Scene.Live(true)) Scene.Send(b, "FixedUpdate");
            Time.inFixedStep = false;
            // Bodies move once a frame here, after all of the frame's fixed steps and by
            // Time.deltaTime, whereas Unity runs its physics step after each FixedUpdate.
            foreach (GameObject go in Scene.objects.ToList())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody body) body.Step();
            foreach (MonoBehaviour b in Scene.Live(true)) Scene.Send(b, "Update");
            foreach (MonoBehaviour b in Scene.Live(true)) b.RunTimers();
            foreach (MonoBehaviour b in Scene.Live(true)) Scene.Send(b, "LateUpdate");
            Scene.ApplyDestroys();
        }

        /// <summary>Prints the time, the camera, and a line for each thing the camera draws.</summary>
        public static void Show(TextWriter output)
        {
            Camera camera = Camera.main;
            Tonemapping tonemapping = camera == null ? null : camera.GetComponent<Tonemapping>();
            output.WriteLine("time {0:F2} camera {1} exposure {2}", Time.time,
                camera == null ? "none" : camera.transform.position.ToString("F2"),
                tonemapping == null ? "none" : tonemapping.exposureAdjustment.ToString("F2"));
            foreach (GameObject go in Scene.objects.Where(o => o.activeInHierarchy))
                foreach (Component c in go.components)
                {
                    if (c is Renderer r && r.enabled)
                    {
                        string line = go.name + " " + go.transform.position.ToString("F2");
                        if (c is SpriteRenderer s && s.sprite != null) line += " " + s.sprite.name;
                        float scale = 1;
                        for (Transform t = go.transform; t != null; t = t.parent) scale *= t.localScale.x;
                        if (scale < 0) line += " mirrored";
                        if (c is LineRenderer l) line += " line " + l.positions[0].ToString("F2") + " to " + l.positions[1].ToString("F2");
                        output.WriteLine(line);
                    }
                    else if (c is Text t && t.enabled)
                        output.WriteLine(go.name + ": " + t.text);
                    else if (c is RawImage raw && raw.enabled)
                        output.WriteLine(go.name + " image " + (raw.texture != null ? raw.texture.name : raw.color.ToString()));
                    else if (c is Image image && image.enabled)
                        output.WriteLine(go.name + " image " + image.color);
                }
            output.Flush();
        }
    }
}
