// Stand-in for SFML.Net (stubs/SFML): joystick move arguments, shaped like JoyButtonEventArgs.
namespace SFML.Window
{
    public class JoyMoveEventArgs : System.EventArgs
    {
        public uint JoystickId;
        public JoyAxis Axis;
        public float Position;

        public JoyMoveEventArgs(JoyMoveEvent e)
        {
            JoystickId = e.JoystickId;
            Axis = e.Axis;
            Position = e.Position;
        }
    }
}
