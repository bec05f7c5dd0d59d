using System;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// Something drawn on the window with a position, rotation, scale, origin and colour.
    /// Rotation is in degrees, counter-clockwise on the screen.
    /// </summary>
    public abstract class GraphicalObject : ITransformable
    {
        private Vector2 _position = Vector2.Zero;
        private float _rotation;
        private Vector2 _scale = Vector2.One;
        private Vector2 _origin = Vector2.Zero;
        private Color _color = Color.White;
        private bool _changed = true;

        public Vector2 Position { get { return _position; } set { _position = value; _changed = true; } }
        public float Rotation { get { return _rotation; } set { _rotation = value; _changed = true; } }
        public Vector2 Scale { get { return _scale; } set { _scale = value; _changed = true; } }
        public Vector2 Origin { get { return _origin; } set { _origin = value; _changed = true; } }
        public Color Color { get { return _color; } set { _color = value; _changed = true; } }

        /// <summary>
        /// Bounds on the screen, after the transform.
        /// </summary>
        public Rectangle AABB
        {
            get
            {
                SFML.FloatRect r = GetBounds(Prepare());
                return new Rectangle(r.Left, r.Top, r.Width, r.Height);
            }
        }

        /// <summary>
        /// The circle round the middle of the AABB that holds its longer side.
        /// </summary>
        public Circle BoundingCircle
        {
            get
            {
                Rectangle r = AABB;
                return new Circle(r.Position + r.Size / 2, Math.Max(r.Size.X, r.Size.Y) / 2);
            }
        }

        public void Render(GameHandler game)
        {
            Draw(game.Window.BaseWindow.Handle, Prepare());
        }

        /// <summary>
        /// Hands the transform and colour on to the native object when they changed, and returns it.
        /// </summary>
        private IntPtr Prepare()
        {
            IntPtr handle = Handle;
            if (_changed)
            {
                Apply(handle, _position.ToSFML(), -_rotation, _scale.ToSFML(), _origin.ToSFML(), _color.ToSFML());
                _changed = false;
            }
            return handle;
        }

        internal abstract IntPtr Handle { get; }
        internal abstract void Apply(IntPtr handle, SFML.Vector2f position, float sfmlRotation, SFML.Vector2f scale, SFML.Vector2f origin, SFML.Color4 color);
        internal abstract SFML.FloatRect GetBounds(IntPtr handle);
        internal abstract void Draw(IntPtr window, IntPtr handle);
    }
}
