namespace Smart2DGameFramework.Window
{
    /// <summary>
    /// Available joystick axis.
    /// </summary>
    public enum JoyAxis
    {
        /// <summary>
        /// Members mirror SFML.Window.JoyAxis one to one, so add or reorder both together.
        /// </summary>
        AxisX,      // X axis.
        AxisY,      // Y axis.
        AxisZ,      // Z axis.
        AxisR,      // R axis.
        AxisU,      // U axis.
        AxisV,      // V axis.
        AxisPOV     // PovX and PovY.
    }
}
