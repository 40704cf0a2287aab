// Stand-in for Unity: keyboard keys, pad buttons and axes, whose state the frame loop's input
// commands set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { A, D, Q, R, S, W, X, Z }

    public static class Input
    {
        private static readonly HashSet<string> _held = new HashSet<string>(), _down = new HashSet<string>(), _up = new HashSet<string>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static List<KeyValuePair<string, bool>> _queued = new List<KeyValuePair<string, bool>>();

        public static bool GetKey(KeyCode key) { return _held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key.ToString()); }
        public static bool GetButtonDown(string buttonName) { return _down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return _up.Contains(buttonName); }

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0;
        }

        internal static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        /// <summary>A press or release, seen from the next frame on.</summary>
        internal static void Queue(string name, bool press) { _queued.Add(new KeyValuePair<string, bool>(name, press)); }

        /// <summary>Applies the queued presses and releases; a second change of one name waits a frame.</summary>
        internal static void NextFrame()
        {
            _down.Clear();
            _up.Clear();
            var later = new List<KeyValuePair<string, bool>>();
            foreach (var change in _queued)
            {
                if (_down.Contains(change.Key) || _up.Contains(change.Key) || later.Any(l => l.Key == change.Key))
                    later.Add(change);
                else if (change.Value && _held.Add(change.Key))
                    _down.Add(change.Key);
                else if (!change.Value && _held.Remove(change.Key))
                    _up.Add(change.Key);
            }
            _queued = later;
        }
    }
}
