/*
 * Wraps a native CSFML convex shape. The point constructor copies the points into the native
 * shape, and the factories build rectangles, 40-point circles and lines out of it. The outline
 * properties store their value and push all outline settings again through ApplyOutline. Apply,
 * GetBounds and Draw act on whichever handle they are given, and the finalizer destroys the native
 * shape.
 */
using System;
using SFML;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A filled convex polygon with an optional outline.
    /// </summary>
    public class Shape : GraphicalObject
    {
        private readonly IntPtr _handle = Native.sfConvexShape_create();
        private Vector2[] _points;
        /// <summary>
        /// The outline starts on but with width 0, so nothing shows until OutlineWidth is set.
        /// </summary>
        private bool _outline = true;
        private float _outlineWidth;
        private Color _outlineColor = Color.White;

        /// <summary>
        /// A polygon through the given points, relative to Position.
        /// </summary>
        public Shape(Vector2[] points)
        {
            // The copy keeps _points, which the copy constructor reuses, in line with the native
            // points even if the caller's array changes later.
            _points = (Vector2[])points.Clone();
            Native.sfConvexShape_setPointCount(_handle, (UIntPtr)_points.Length);
            for (int i = 0; i < _points.Length; i++)
                Native.sfConvexShape_setPoint(_handle, (UIntPtr)i, _points[i].ToSFML());
            ApplyOutline();
        }

        /// <summary>
        /// The chained constructor applies the default outline first; it is applied again once the
        /// source's outline values have been copied.
        /// </summary>
        public Shape(Shape shape) : this(shape._points)
        {
            Position = shape.Position;
            Rotation = shape.Rotation;
            Scale = shape.Scale;
            Origin = shape.Origin;
            Color = shape.Color;
            _outline = shape._outline;
            _outlineWidth = shape._outlineWidth;
            _outlineColor = shape._outlineColor;
            ApplyOutline();
        }

        ~Shape() { Native.sfConvexShape_destroy(_handle); }

        public static Shape Rectangle(Rectangle rectangle, Color color)
        {
            // The corners are given in order around the rectangle, starting from Position, so the
            // polygon stays convex.
            Shape s = new Shape(new Vector2[] { rectangle.Position, new Vector2(rectangle.Right, rectangle.Top),
                new Vector2(rectangle.Right, rectangle.Bottom), new Vector2(rectangle.Left, rectangle.Bottom) });
            s.Color = color;
            return s;
        }

        public static Shape Circle(Vector2 center, float radius, Color color)
        {
            // 40 points spaced 360 / 40 = 9 degrees apart stand in for the circle.
            Vector2[] points = new Vector2[40];
            for (int i = 0; i < points.Length; i++)
                points[i] = center + GameMath.LengthDir(radius, 360f * i / points.Length);
            Shape s = new Shape(points);
            s.Color = color;
            return s;
        }

        /// <summary>
        /// A line from start to end, thickness pixels wide.
        /// </summary>
        public static Shape Line(Vector2 start, Vector2 end, float thickness, Color color)
        {
            // side is half the thickness at a right angle to the line; e.g. from (0,0) to (10,0)
            // with thickness 4, the corners are start and end moved 2 px to each side.
            Vector2 side = GameMath.LengthDir(thickness / 2, GameMath.CountDirection(end - start) + 90);
            Shape s = new Shape(new Vector2[] { start + side, end + side, end - side, start - side });
            s.Color = color;
            return s;
        }

        /// <summary>
        /// Whether the outline is drawn.
        /// </summary>
        public bool Outline { get { return _outline; } set { _outline = value; ApplyOutline(); } }
        public float OutlineWidth { get { return _outlineWidth; } set { _outlineWidth = value; ApplyOutline(); } }
        public Color OutlineColor { get { return _outlineColor; } set { _outlineColor = value; ApplyOutline(); } }

        private void ApplyOutline()
        {
            // Turning the outline off sets the native thickness to 0 but keeps _outlineWidth, so
            // turning it back on restores the old width.
            Native.sfConvexShape_setOutlineThickness(_handle, _outline ? _outlineWidth : 0);
            Native.sfConvexShape_setOutlineColor(_handle, _outlineColor.ToSFML());
        }

        internal override IntPtr Handle { get { return _handle; } }

        internal override void Apply(IntPtr h, Vector2f position, float rotation, Vector2f scale, Vector2f origin, Color4 color)
        {
            // Every value is applied to h, the handle passed in, not to _handle.
            Native.sfConvexShape_setPosition(h, position);
            Native.sfConvexShape_setRotation(h, rotation);
            Native.sfConvexShape_setScale(h, scale);
            Native.sfConvexShape_setOrigin(h, origin);
            Native.sfConvexShape_setFillColor(h, color);
        }

        internal override FloatRect GetBounds(IntPtr h) { return Native.sfConvexShape_getGlobalBounds(h); }

        internal override void Draw(IntPtr window, IntPtr h) { Native.sfRenderWindow_drawConvexShape(window, h, IntPtr.Zero); }
    }
}
