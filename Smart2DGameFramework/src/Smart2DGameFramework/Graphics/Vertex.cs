using System;
using System.Runtime.InteropServices;
using SFML;

namespace Smart2DGameFramework.Graphics
{
    /// <summary>
    /// A point with a colour (and texture coordinates). Laid out like CSFML's sfVertex.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vertex
    {
        public Vector2 Position;
        public Color Color;
        public Vector2 TexCoords;
    }

    /// <summary>
    /// How vertices are joined, valued as CSFML's sfPrimitiveType.
    /// </summary>
    public enum PrimitiveType { Points, Lines, LineStrip, Triangles, TriangleStrip, TriangleFan, Quads }

    /// <summary>
    /// How drawn colours mix with what is already there.
    /// </summary>
    public enum BlendMode { Alpha, Add, Multiply, None }

    public struct RenderStates
    {
        public BlendMode BlendMode;

        public RenderStates(BlendMode blendMode) { BlendMode = blendMode; }

        internal RenderStatesNative ToSFML(IntPtr texture)
        {
            // blend factors: 0 zero, 1 one, 4 destination colour, 6 source alpha, 7 one minus source alpha
            switch (BlendMode)
            {
                case BlendMode.Add: return RenderStatesNative.Create(texture, 6, 1, 1, 1);
                case BlendMode.Multiply: return RenderStatesNative.Create(texture, 4, 0, 4, 0);
                case BlendMode.None: return RenderStatesNative.Create(texture, 1, 0, 1, 0);
                default: return RenderStatesNative.Create(texture, 6, 7, 1, 7);
            }
        }

        /// <summary>
        /// Draws count vertices from start onto a window, or onto a surface when toSurface is set.
        /// </summary>
        internal static unsafe void Draw(IntPtr target, bool toSurface, Vertex[] vertices, uint start, uint count, PrimitiveType type, RenderStatesNative states)
        {
            if (count == 0) return;
            if (start + count > vertices.Length) throw new ArgumentOutOfRangeException("count");
            fixed (Vertex* first = &vertices[start])
            {
                if (toSurface) Native.sfRenderTexture_drawPrimitives(target, (IntPtr)first, (UIntPtr)count, (int)type, ref states);
                else Native.sfRenderWindow_drawPrimitives(target, (IntPtr)first, (UIntPtr)count, (int)type, ref states);
            }
        }
    }

    /// <summary>
    /// A picture that can be drawn on (a render texture).
    /// </summary>
    public class Surface
    {
        private readonly IntPtr _handle;
        private readonly Texture _texture;

        public Surface(uint width, uint height)
        {
            _handle = Native.sfRenderTexture_create(width, height, false);
            _texture = new Texture(Native.sfRenderTexture_getTexture(_handle));
        }

        /// <summary>
        /// What was drawn, up to the last Display.
        /// </summary>
        public Texture Texture { get { return _texture; } }

        public void Clear(Color color) { Native.sfRenderTexture_clear(_handle, color.ToSFML()); }

        public void Display() { Native.sfRenderTexture_display(_handle); }

        public void RenderVertices(Vertex[] vertices, PrimitiveType type, RenderStates states)
        {
            RenderStates.Draw(_handle, true, vertices, 0, (uint)vertices.Length, type, states.ToSFML(IntPtr.Zero));
        }
    }
}
