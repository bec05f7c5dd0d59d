using System;

namespace Smart2DGameFramework.Window
{
    /// <summary>
    /// Event parameters for the JoyMove events.
    /// </summary>
    public class JoyMoveEventArgs : EventArgs
    {
        /// <summary>
        /// All state lives in the wrapped SFML.NET args; every property reads and writes through
        /// it, so changes made via this wrapper are visible to code holding BaseArgs.
        /// </summary>
        private SFML.Window.JoyMoveEventArgs _args;

        #region Properties

        /// <summary>
        /// Gets the event in SFML.NET form.
        /// </summary>
        public SFML.Window.JoyMoveEventArgs BaseArgs
        {
            get { return _args; }

            set { _args = value; }
        }

        /// <summary>
        /// Gets the id of the joystick.
        /// </summary>
        public uint JoystickId
        {
            get { return _args.JoystickId; }

            set { _args.JoystickId = value; }
        }

        /// <summary>
        /// Gets the joystick axis involved in the event.
        /// </summary>
        public JoyAxis Axis
        {
            // The axis is stored in SFML.NET form and translated on each get and set, so both
            // enums must keep matching members for the round trip to hold.
            get { return Utilities.EnumTranslator.TranslateJoyAxisToSmart2D(_args.Axis); }

            set { _args.Axis = Utilities.EnumTranslator.TranslateJoyAxisToSFML(value); }
        }

        /// <summary>
        /// Gets the joystick movement's position.
        /// </summary>
        public float Position
        {
            get { return _args.Position; }

            set { _args.Position = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the JoyMoveEventArgs class.
        /// </summary>
        /// <param name="joystickId">Id of the joystick.</param>
        /// <param name="axis">Involved axis of the joystick.</param>
        /// <param name="position">Position of the joystick.</param>
        public JoyMoveEventArgs(uint joystickId, JoyAxis axis, float position)
        {
            // Every field of the struct is assigned before use, as C# requires for a local struct
            // without a constructor call.
            SFML.Window.JoyMoveEvent e;

            e.JoystickId = joystickId;
            e.Axis = Utilities.EnumTranslator.TranslateJoyAxisToSFML(axis);
            e.Position = position;

            _args = new SFML.Window.JoyMoveEventArgs(e);
        }

        /// <summary>
        /// Initializes a new instance of the JoyMoveEventArgs class.
        /// </summary>
        /// <param name="sfmlArgs">The SFML.NET JoyMoveEventArgs.</param>
        public JoyMoveEventArgs(SFML.Window.JoyMoveEventArgs sfmlArgs)
        {
            // The given SFML.NET args are kept, not copied, so later setter calls change that same
            // object.
            _args = sfmlArgs;
        }
    }
}
