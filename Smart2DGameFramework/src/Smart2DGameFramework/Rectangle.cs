namespace Smart2DGameFramework
{
    /// <summary>
    /// An axis-aligned rectangle given by its top-left corner and its size, in pixels.
    /// </summary>
    public struct Rectangle
    {
        public Vector2 Position;
        public Vector2 Size;

        public Rectangle(float x, float y, float width, float height) : this(new Vector2(x, y), new Vector2(width, height)) { }

        public Rectangle(Vector2 position, Vector2 size)
        {
            Position = position;
            Size = size;
        }

        public float Left { get { return Position.X; } }
        public float Top { get { return Position.Y; } }
        public float Right { get { return Position.X + Size.X; } }
        public float Bottom { get { return Position.Y + Size.Y; } }

        public bool IsPointInside(Vector2 point)
        {
            return Physics.SimpleCollision.IsPointInside(this, point);
        }
    }

    /// <summary>
    /// A circle given by its center and radius.
    /// </summary>
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// The same point as Center.
        /// </summary>
        public Vector2 Position { get { return Center; } }
    }
}
