/*
 * Event data for keyboard and mouse input: each class only stores the values given to its
 * constructor in public fields. Those values are a key code, a mouse button, a position in the
 * framework's Vector2 and a wheel delta.
 */
using System;

namespace Smart2DGameFramework.Window
{
    public class KeyEventArgs : EventArgs
    {
        public KeyCode Code;
        public KeyEventArgs(KeyCode code) { Code = code; }
    }

    public class MouseButtonEventArgs : EventArgs
    {
        public MouseButton Button;
        public Vector2 Position;
        public MouseButtonEventArgs(MouseButton button, Vector2 position) { Button = button; Position = position; }
    }

    public class MouseMoveEventArgs : EventArgs
    {
        public Vector2 Position;
        public MouseMoveEventArgs(Vector2 position) { Position = position; }
    }

    public class MouseWheelEventArgs : EventArgs
    {
        public int Delta;
        public Vector2 Position;
        public MouseWheelEventArgs(int delta, Vector2 position) { Delta = delta; Position = position; }
    }
}
