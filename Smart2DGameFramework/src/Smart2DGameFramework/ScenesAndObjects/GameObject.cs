namespace Smart2DGameFramework.ScenesAndObjects
{
    /// <summary>
    /// Game object is the base component for all components tied to <see cref="GameHandler"/>
    /// and is also the base object to every game object in the <see cref="Scene"/>
    /// </summary>
    public abstract class GameObject : GameComponent
    {
        /// <summary>
        /// Every inherited handler here is empty, so subclasses override only the phases and input
        /// events they need.
        /// </summary>
        public GameObject(GameHandler game) : base(game) { }

        /// <summary>
        /// Default collision response does nothing; derived objects decide how to react to the
        /// other component.
        /// </summary>
        public virtual void Collision(GameComponent component) { }

        //Inherited methods from GameComponent
        public override void Update() { }

        public override void Render() { }

        public override void MouseWheelMoved(object sender, Window.MouseWheelEventArgs e){ }

        public override void MouseMoved(object sender, Window.MouseMoveEventArgs e){ }

        public override void MouseLeft(object sender, System.EventArgs e){ }

        public override void MouseEntered(object sender, System.EventArgs e){ }

        public override void MouseButtonReleased(object sender, Window.MouseButtonEventArgs e){ }

        public override void MouseButtonPressed(object sender, Window.MouseButtonEventArgs e){ }

        public override void KeyReleased(object sender, Window.KeyEventArgs e){ }

        public override void KeyPressed(object sender, Window.KeyEventArgs e){ }

        public override void JoyMoved(object sender, Window.JoyMoveEventArgs e){ }

        public override void JoyButtonReleased(object sender, Window.JoyButtonEventArgs e){ }

        public override void JoyButtonPressed(object sender, Window.JoyButtonEventArgs e){ }
    }
}
