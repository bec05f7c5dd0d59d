namespace Smart2DGameFramework.Window
{
    /// <summary>
    /// Keyboard keys. Members mirror SFML.Window.KeyCode value for value (letters in lower case),
    /// so EnumTranslator can cast between them.
    /// </summary>
    public enum KeyCode
    {
        a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s, t, u, v, w, x, y, z, Num0, Num1,
        Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9, Escape, LControl, LShift, LAlt, LSystem,
        RControl, RShift, RAlt, RSystem, Menu, LBracket, RBracket, SemiColon, Comma, Period, Quote,
        Slash, BackSlash, Tilde, Equal, Dash, Space, Return, Back, Tab, PageUp, PageDown, End,
        Home, Insert, Delete, Add, Subtract, Multiply, Divide, Left, Right, Up, Down, Numpad0,
        Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9, F1, F2,
        F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, Pause
    }

    /// <summary>
    /// Mouse buttons, mirroring SFML.Window.MouseButton value for value.
    /// </summary>
    public enum MouseButton { Left, Right, Middle, XButton1, XButton2 }
}
