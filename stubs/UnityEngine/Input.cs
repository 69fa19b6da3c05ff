// Stand-in for Unity's Input. The host loop holds keys down for one frame with PressKey and lets
// them go with ReleaseKeys after that frame's Update.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static bool anyKeyDown => _keysDown.Count > 0;

        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        public static void PressKey(KeyCode key) => _keysDown.Add(key);

        public static void ReleaseKeys() => _keysDown.Clear();
    }
}
