using System;

namespace Smart2DGameFramework.Window
{
    /// <summary>
    /// Event parameters for the Joystick Button events.
    /// </summary>
    public class JoyButtonEventArgs : EventArgs
    {
        /// <summary>
        /// All state lives in the wrapped SFML.NET args; the properties read and write through it,
        /// so the wrapper and BaseArgs always agree.
        /// </summary>
        private SFML.Window.JoyButtonEventArgs _args;

        #region Properties

        /// <summary>
        /// Gets the event in SFML.NET form
        /// </summary>
        public SFML.Window.JoyButtonEventArgs BaseArgs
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
        /// Gets the index of the joystick button.
        /// </summary>
        public uint Button
        {
            get { return _args.Button; }

            set { _args.Button = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the JoyButtonEventArgs class.
        /// </summary>
        /// <param name="joystickId">Id of the joystick.</param>
        /// <param name="button">Involved button of the joystick.</param>
        public JoyButtonEventArgs(uint joystickId, uint button)
        {
            // Both struct fields are assigned before use, as C# requires for a local struct built
            // without a constructor call.
            SFML.Window.JoyButtonEvent e;

            e.JoystickId = joystickId;
            e.Button = button;

            _args = new SFML.Window.JoyButtonEventArgs(e);
        }

        /// <summary>
        /// Initializes a new instance of the JoyButtonEventArgs class.
        /// </summary>
        /// <param name="sfmlArgs">The SFML.NET JoyButtonEventArgs.</param>
        public JoyButtonEventArgs(SFML.Window.JoyButtonEventArgs sfmlArgs)
        {
            // The given SFML.NET args are kept, not copied, so setters on this wrapper change that
            // same object.
            _args = sfmlArgs;
        }
    }
}
