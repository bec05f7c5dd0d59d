namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// Something that lives in a scene and moves. It does not add itself to the scene: its owner
    /// updates and renders it.
    /// </summary>
    public abstract class GameEnity
    {
        private readonly GameHandler _game;
        private readonly GameScene _scene;

        public GameEnity(GameHandler game, GameScene scene)
        {
            _game = game;
            _scene = scene;
        }

        public GameHandler Game { get { return _game; } }
        public GameScene Scene { get { return _scene; } }

        public abstract Vector2 Position { get; set; }
        public abstract Vector2 PreviousPosition { get; }
        public abstract float Rotation { get; set; }
        public abstract Vector2 Origin { get; set; }
        public abstract Rectangle AABB { get; }
        public abstract Circle BoundingCircle { get; }
        public abstract Vector2 Velocity { get; set; }
        public abstract float Speed { get; set; }
        public abstract float Direction { get; set; }

        protected internal virtual void OnUpdate() { }
        protected internal virtual void OnRender() { }
    }
}
