namespace SFML.Window
{
    /// <summary>
    /// Defines the joystick button event structure.
    /// </summary>
    public struct JoyButtonEvent
    {
        #region Data Members

        #region Fields

        /// <summary>
        /// The associated joystick id.
        /// </summary>
        public uint JoystickId;

        /// <summary>
        /// The associated button.
        /// </summary>
        public uint Button;

        #endregion

        #endregion
    }
}
