namespace SFML.Window
{
    /// <summary>
    /// Definition of joystick axis available on the system.
    /// </summary>
    public enum JoyAxis
    {
        /// <summary>
        /// Order and count must match the framework's own JoyAxis for translation between them.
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
