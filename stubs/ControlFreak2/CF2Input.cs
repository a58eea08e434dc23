// Stand-in for ControlFreak2's CF2Input (touch-control input): it reads the same table as
// UnityEngine.Input, which the host's typed input and the tests set (Input.SetAxis, SetButton...).
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
        public static bool GetButton(string buttonName) => Input.Button(buttonName);
        public static bool GetButtonDown(string buttonName) => Input.ButtonDown(buttonName);
        public static bool GetButtonUp(string buttonName) => Input.ButtonUp(buttonName);
        public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
        public static bool GetMouseButtonDown(int button) => Input.MouseButtonDown(button);
    }
}
