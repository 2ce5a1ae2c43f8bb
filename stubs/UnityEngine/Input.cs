// Stand-in for the Unity engine's devices: Input (no device is attached: nothing is touched, the
// mouse rests at the origin, a key is pressed only by the stand-in's caller), Screen, SystemInfo,
// Handheld, TouchScreenKeyboard (its text is typed only by the stand-in's caller).
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    }

    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    /// <summary>No input device is attached: no button or touch is ever down; a key is down only when the caller presses it.</summary>
    public static class Input
    {
        static KeyCode s_pressed;
        static int s_downFrame = -2;
        /// <summary>The caller presses a key, as a player would: it is down in the next frame and up in the frame after.</summary>
        public static void PressKey(KeyCode key) { s_pressed = key; s_downFrame = Time.frameCount; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool GetKeyDown(KeyCode key) { return key == s_pressed && Time.frameCount == s_downFrame; }
        public static bool GetKeyUp(KeyCode key) { return key == s_pressed && Time.frameCount == s_downFrame + 1; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static void ResetInputAxes() { }
    }

    /// <summary>The screen: a fixed window size.</summary>
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>This machine, as the engine reports it.</summary>
    public static class SystemInfo
    {
        static string s_id;
        /// <summary>A stable id for this machine (kept under the persistent data folder).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id != null) return s_id;
                string path = System.IO.Path.Combine(Application.persistentDataPath, "device-id");
                if (System.IO.File.Exists(path)) s_id = System.IO.File.ReadAllText(path).Trim();
                if (string.IsNullOrEmpty(s_id))
                {
                    s_id = Guid.NewGuid().ToString("N");
                    System.IO.File.WriteAllText(path, s_id);
                }
                return s_id;
            }
        }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType { get { return UnityEngine.Rendering.GraphicsDeviceType.Null; } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>Handheld device features: there is no handheld, so a movie plays no frames.</summary>
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return false; }
    }

    /// <summary>The on-screen keyboard: there is no touch screen, so the last one opened takes the text that the stand-in's
    /// caller types (Type), as a player would, and is done.</summary>
    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_open;
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get { return false; } }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            return s_open = new TouchScreenKeyboard { text = text ?? "", active = true };
        }
        /// <summary>The caller types the text on the open keyboard and presses done: it is done in the next frame.</summary>
        public static void Type(string typed) { s_open.text = typed; s_open.done = true; }
    }

    public static class ColorUtility
    {
        static byte B(float v) { return (byte)Mathf.Round(Mathf.Clamp01(v) * 255f); }
        public static string ToHtmlStringRGBA(Color c) { return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", B(c.r), B(c.g), B(c.b), B(c.a)); }
    }
}
