namespace Smart2DGameFramework.ScenesAndObjects
{
    /// <summary>
    /// Rectangular game object is the base object to every game object
    /// using <see cref="Rectangle"/> structure as mask for reacting
    /// with other game objects.
    /// </summary>
    public class RectangularGameObject : GameObject
    {
        /// <summary>
        /// Mask is the object's only location state; Position reads and writes straight through it.
        /// </summary>
        public Rectangle Mask;

        public virtual Vector2 Position
        {
            get { return Mask.Position; }
            set { Mask.Position = value; }
        }

        /// <summary>
        /// Default mask is a zero-sized rectangle at the origin.
        /// </summary>
        public RectangularGameObject(GameHandler game) : this(game, new Rectangle(0, 0, 0, 0)) { }
        public RectangularGameObject(GameHandler game, Rectangle mask) : base(game) { Mask = mask; }
    }
}
