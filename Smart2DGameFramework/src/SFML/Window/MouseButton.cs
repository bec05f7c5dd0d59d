namespace SFML.Window
{
    /// <summary>
    /// Available mouse buttons.
    /// </summary>
    public enum MouseButton
    {
        /// <summary>
        /// Member order fixes the underlying values, starting at Left as 0.
        /// </summary>
        Left,
        Right,
        Middle,
        XButton1,
        XButton2
    }
}
