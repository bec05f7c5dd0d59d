/*
 * Copies a joystick button event's joystick id and button number into managed event arguments.
 */
namespace SFML.Window
{
    public class JoyButtonEventArgs : System.EventArgs
    {
        public uint JoystickId;
        public uint Button;

        public JoyButtonEventArgs(JoyButtonEvent e)
        {
            JoystickId = e.JoystickId;
            Button = e.Button;
        }
    }
}
