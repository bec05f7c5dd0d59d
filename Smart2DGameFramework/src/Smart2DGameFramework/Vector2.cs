using System.Runtime.InteropServices;

namespace Smart2DGameFramework
{
    /// <summary>
    /// A point or a vector on the plane. Laid out like CSFML's sfVector2f.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }
        public static Vector2 One { get { return new Vector2(1, 1); } }

        /// <summary>
        /// Flips the Y part of this vector in place.
        /// </summary>
        public void InverseY() { Y = -Y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.X * f, a.Y * f); }
        public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.X / f, a.Y / f); }

        public override string ToString() { return "(" + X + ", " + Y + ")"; }

        internal SFML.Vector2f ToSFML() { return new SFML.Vector2f(X, Y); }
    }
}
