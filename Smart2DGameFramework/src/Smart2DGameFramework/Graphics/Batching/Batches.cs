using System;
using System.Collections.Generic;

namespace Smart2DGameFramework.Graphics.Batching
{
    /// <summary>
    /// Collects quads between Begin and End and draws them all at once.
    /// </summary>
    public abstract class Batch
    {
        private readonly int _capacity;
        private readonly List<Vertex> _vertices = new List<Vertex>();
        private Vertex[] _ready = new Vertex[0];
        protected IntPtr TextureHandle;

        /// <summary>
        /// Capacity is the most quads one batch holds; memory is taken as quads come.
        /// </summary>
        protected Batch(int capacity) { _capacity = capacity; }

        public void Begin() { _vertices.Clear(); }

        public void End() { _ready = _vertices.ToArray(); }

        public void Render(GameHandler game)
        {
            RenderStates.Draw(game.Window.BaseWindow.Handle, false, _ready, 0, (uint)_ready.Length, PrimitiveType.Quads, new RenderStates(BlendMode.Alpha).ToSFML(TextureHandle));
        }

        /// <summary>
        /// Adds a quad: its four corners on the screen, the texture rectangle they show, and a colour.
        /// </summary>
        protected void AddQuad(Vector2[] corners, Rectangle texture, Color color)
        {
            if (_vertices.Count / 4 >= _capacity) throw new InvalidOperationException("The batch is full");
            Vector2[] tex = { texture.Position, new Vector2(texture.Right, texture.Top), new Vector2(texture.Right, texture.Bottom), new Vector2(texture.Left, texture.Bottom) };
            for (int i = 0; i < 4; i++)
                _vertices.Add(new Vertex { Position = corners[i], Color = color, TexCoords = tex[i] });
        }
    }

    /// <summary>
    /// Draws many sprites of one texture at once.
    /// </summary>
    public class SpriteBatch : Batch
    {
        public SpriteBatch(int capacity) : base(capacity) { }

        public void Add(Sprite sprite)
        {
            TextureHandle = sprite.Texture.Handle;
            Rectangle t = sprite.TextureRectangle;
            Vector2[] corners = { Vector2.Zero, new Vector2(t.Size.X, 0), t.Size, new Vector2(0, t.Size.Y) };
            double angle = sprite.Rotation * Math.PI / 180;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            for (int i = 0; i < 4; i++)
            {
                // scale round the origin, turn counter-clockwise on the screen, then move
                float x = (corners[i].X - sprite.Origin.X) * sprite.Scale.X, y = (corners[i].Y - sprite.Origin.Y) * sprite.Scale.Y;
                corners[i] = sprite.Position + new Vector2(x * cos + y * sin, -x * sin + y * cos);
            }
            AddQuad(corners, t, sprite.Color);
        }
    }

    /// <summary>
    /// Draws many plain coloured rectangles at once.
    /// </summary>
    public class QuadBatch : Batch
    {
        public QuadBatch(int capacity) : base(capacity) { }

        public void Add(Rectangle rectangle, Color color)
        {
            AddQuad(new Vector2[] { rectangle.Position, new Vector2(rectangle.Right, rectangle.Top),
                new Vector2(rectangle.Right, rectangle.Bottom), new Vector2(rectangle.Left, rectangle.Bottom) }, new Rectangle(), color);
        }
    }
}
