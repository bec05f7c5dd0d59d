/*
 * Lets subclasses handle the game's calls by overriding On... hooks. Update and Render call
 * OnUpdate and OnRender directly. Key and mouse events from the window are turned into the
 * framework's own event args first.
 */
using Smart2DGameFramework.Utilities;
using Smart2DGameFramework.WindowAndInput;

namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// A scene that turns the game's calls into the On... methods.
    /// </summary>
    public class GameScene : GameComponent
    {
        public GameScene(GameHandler game) : base(game) { }

        public virtual void OnUpdate() { }
        public virtual void OnRender() { }
        public virtual void OnKeyPressed(KeyEventArgs e) { }
        public virtual void OnMouseMoved(MouseMoveEventArgs e) { }
        public virtual void OnCommandExecuted(CommandExecutedEventArgs e) { }

        public override void Update() { OnUpdate(); }
        public override void Render() { OnRender(); }

        public override void KeyPressed(object sender, Window.KeyEventArgs e)
        {
            // The cast keeps the numeric key code, so it maps to the Keyboard.Key with the same
            // value.
            OnKeyPressed(new KeyEventArgs((Keyboard.Key)e.Code));
        }

        public override void MouseMoved(object sender, Window.MouseMoveEventArgs e)
        {
            OnMouseMoved(new MouseMoveEventArgs(e.Position));
        }
    }
}
