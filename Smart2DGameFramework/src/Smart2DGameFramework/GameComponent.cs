/*
 * Abstract base for what the game loop drives: GameHandler.Run calls Update and Render on its
 * current scene each frame, and GameHandler.DispatchEvents turns window events into calls to the
 * input methods here. It derives from Activable, and the game it belongs to is fixed when it is
 * constructed.
 */
using Smart2DGameFramework.Logic;
using Smart2DGameFramework.Window;

namespace Smart2DGameFramework
{
    /// <summary>
    /// Something the game updates, renders and hands the window's input to.
    /// </summary>
    public abstract class GameComponent : Activable
    {
        private GameHandler _game;

        public GameComponent(GameHandler game) { _game = game; }

        public GameHandler Game { get { return _game; } }

        public abstract void Update();
        public abstract void Render();

        /// <summary>
        /// Each input method does nothing by default, so a subclass overrides only those it needs;
        /// GameHandler passes itself as the sender.
        /// </summary>
        public virtual void MouseWheelMoved(object sender, MouseWheelEventArgs e) { }
        public virtual void MouseMoved(object sender, MouseMoveEventArgs e) { }
        public virtual void MouseLeft(object sender, System.EventArgs e) { }
        public virtual void MouseEntered(object sender, System.EventArgs e) { }
        public virtual void MouseButtonReleased(object sender, MouseButtonEventArgs e) { }
        public virtual void MouseButtonPressed(object sender, MouseButtonEventArgs e) { }
        public virtual void KeyReleased(object sender, KeyEventArgs e) { }
        public virtual void KeyPressed(object sender, KeyEventArgs e) { }
        public virtual void JoyMoved(object sender, JoyMoveEventArgs e) { }
        public virtual void JoyButtonReleased(object sender, JoyButtonEventArgs e) { }
        public virtual void JoyButtonPressed(object sender, JoyButtonEventArgs e) { }
    }
}
