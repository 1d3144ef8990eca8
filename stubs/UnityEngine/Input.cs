// Stand-in for Unity's engine (input): the legacy Input class and the Input System's devices, fed
// by the host. A change the host makes shows as "this frame" in the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        internal static Dictionary<KeyCode, ButtonControl> keys = new Dictionary<KeyCode, ButtonControl>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 pointer;

        internal static ButtonControl Key(KeyCode key) =>
            keys.TryGetValue(key, out ButtonControl b) ? b : keys[key] = new ButtonControl();

        static KeyCode Named(string name)
        {
            // Only enum names (case and spaces ignored) and single digits are accepted, so a Unity
            // key name such as "up" throws in this stub.
            if (Enum.TryParse(name.Replace(" ", ""), true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key)) return key;
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) => Key(key).isPressed;
        public static bool GetKeyDown(KeyCode key) => Key(key).wasPressedThisFrame;
        public static bool GetKeyUp(KeyCode key) => Key(key).wasReleasedThisFrame;
        public static bool GetKeyDown(string name) => GetKeyDown(Named(name));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// An unknown axis name gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static Vector3 mousePosition => pointer;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        bool held;
        int pressedFrame = -1, releasedFrame = -1;

        internal void Set(bool down)
        {
            if (down == held) return;
            held = down;
            if (down) pressedFrame = World.frameCount + 1;
            else releasedFrame = World.frameCount + 1;
        }

        public bool isPressed => held;
        public bool wasPressedThisFrame => pressedFrame == World.frameCount;
        public bool wasReleasedThisFrame => releasedFrame == World.frameCount;
    }

    public class StickControl
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        public string name;
        public override string ToString() => name;
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; internal set; } = new Keyboard { name = "Keyboard" };
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; internal set; } = new Mouse { name = "Mouse" };
    }

    public class Gamepad : InputDevice
    {
        internal static List<Gamepad> connected = new List<Gamepad>();

        public ButtonControl buttonSouth = new ButtonControl(), buttonEast = new ButtonControl(),
            buttonWest = new ButtonControl(), buttonNorth = new ButtonControl(),
            leftShoulder = new ButtonControl(), rightShoulder = new ButtonControl(),
            leftTrigger = new ButtonControl(), rightTrigger = new ButtonControl(),
            startButton = new ButtonControl(), selectButton = new ButtonControl(),
            leftStickButton = new ButtonControl(), rightStickButton = new ButtonControl();
        public StickControl leftStick = new StickControl(), rightStick = new StickControl();

        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(connected.ToArray());

        internal object Control(string controlName) =>
            GetType().GetField(controlName)?.GetValue(this) ?? throw new ArgumentException("No gamepad control " + controlName);
    }

    public struct ReadOnlyArray<T>
    {
        readonly T[] items;
        public ReadOnlyArray(T[] items) { this.items = items; }
        public T[] ToArray() => (T[])items.Clone();
    }

    public static class InputSystem
    {
        public static T AddDevice<T>() where T : InputDevice, new()
        {
            var device = new T();
            if (device is Gamepad pad)
            {
                pad.name = "Gamepad" + Gamepad.connected.Count;
                Gamepad.connected.Add(pad);
            }
            return device;
        }
    }
}
