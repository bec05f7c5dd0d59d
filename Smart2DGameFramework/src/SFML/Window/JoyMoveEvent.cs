namespace SFML.Window
{
    /// <summary>
    /// Defines the joystick move (axis) event structure.
    /// </summary>
    public struct JoyMoveEvent
    {
        #region Data Members

        #region Fields

        /// <summary>
        /// The associated joystick id.
        /// </summary>
        public uint JoystickId;

        /// <summary>
        /// The associated axis.
        /// </summary>
        public JoyAxis Axis;

        /// <summary>
        /// The position or value of the move.
        /// </summary>
        public float Position;

        #endregion

        #endregion
    }
}
