/*
 * A second window-and-input layer beside the Window namespace. Window opens the framework's
 * RenderWindow from a VideoMode size. Mouse reads the pointer position and button state straight
 * from CSFML, and the event-argument classes carry Keyboard.Key codes instead of KeyCode.
 * Keyboard.Key and Mouse.Button keep the member order of the Window enums, so their numbers line
 * up.
 */
using System;

namespace Smart2DGameFramework.WindowAndInput
{
    public struct VideoMode
    {
        public Vector2 Size;
        public VideoMode(Vector2 size) { Size = size; }
    }

    /// <summary>
    /// A game window opened from a video mode.
    /// </summary>
    public class Window : Smart2DGameFramework.Window.RenderWindow
    {
        /// <summary>
        /// Size holds floats, and each cast to uint drops the fraction, so a size of (800.7, 600.2)
        /// opens an 800x600 window.
        /// </summary>
        public Window(VideoMode mode, string title) : base(title, (uint)mode.Size.X, (uint)mode.Size.Y) { }
    }

    public static class Keyboard
    {
        /// <summary>
        /// Keys, valued as Window.KeyCode (letters in upper case).
        /// </summary>
        public enum Key
        {
            A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Num0,
            Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9, Escape, LControl, LShift, LAlt,
            LSystem, RControl, RShift, RAlt, RSystem, Menu, LBracket, RBracket, SemiColon, Comma,
            Period, Quote, Slash, BackSlash, Tilde, Equal, Dash, Space, Return, Back, Tab, PageUp,
            PageDown, End, Home, Insert, Delete, Add, Subtract, Multiply, Divide, Left, Right, Up,
            Down, Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8,
            Numpad9, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, Pause
        }
    }

    public static class Mouse
    {
        /// <summary>
        /// The member order matches MouseButton and CSFML's sfMouseButton (Left 0, Right 1, Middle
        /// 2), and that matters because IsButtonPressed passes the number through unchanged.
        /// </summary>
        public enum Button { Left, Right, Middle, XButton1, XButton2 }

        /// <summary>
        /// Where the mouse is on the desktop.
        /// </summary>
        public static Vector2 GetPosition() { return ToVector(SFML.Native.sfMouse_getPosition(IntPtr.Zero)); }

        /// <summary>
        /// Where the mouse is, relative to the window.
        /// </summary>
        public static Vector2 GetPosition(Smart2DGameFramework.Window.RenderWindow window)
        {
            // BaseWindow.Handle is the CSFML window pointer, so the position is measured from the
            // window's top-left corner rather than the desktop's. The integer result is widened to
            // floats by ToVector.
            return ToVector(SFML.Native.sfMouse_getPositionRenderWindow(window.BaseWindow.Handle));
        }

        public static bool IsButtonPressed(Button button) { return SFML.Native.sfMouse_isButtonPressed((int)button); }

        private static Vector2 ToVector(SFML.Vector2i v) { return new Vector2(v.X, v.Y); }
    }

    /// <summary>
    /// This has the same shape as Window.KeyEventArgs but is typed with Keyboard.Key. They are
    /// separate classes, so a handler written for one does not take the other.
    /// </summary>
    public class KeyEventArgs : EventArgs
    {
        public Keyboard.Key Code;
        public KeyEventArgs(Keyboard.Key code) { Code = code; }
    }

    public class MouseMoveEventArgs : EventArgs
    {
        public Vector2 Position;
        public MouseMoveEventArgs(Vector2 position) { Position = position; }
    }
}
