/*
 * Draws an in-game panel. Each Render rewrites two quads in one eight-vertex array and draws them
 * in a single call: a translucent grey body, then a blue title bar over its top. The title text is
 * then placed 6 right and 2 down from the corner.
 */
using Smart2DGameFramework.ScenesAndObjects;

namespace Smart2DGameFramework.Graphics.Gui
{
    /// <summary>
    /// A plain window frame with a title bar, drawn in the game.
    /// </summary>
    public class Form : GameObject
    {
        private const float TitleBarHeight = 24;
        private readonly Text _title = new Text("", Font.Arial, 16);
        /// <summary>
        /// Vertices 0 to 3 hold the body and 4 to 7 the title bar; the body is drawn first, so the
        /// bar covers it.
        /// </summary>
        private readonly Vertex[] _frame = new Vertex[8];

        public Vector2 Position;
        public float Width = 200;
        public float Height = 150;

        public Form(GameHandler game) : base(game) { }

        public Text Title { get { return _title; } }

        public override void Render()
        {
            // An alpha of 220 lets a little of the scene show through the body.
            SetQuad(0, new Rectangle(Position, new Vector2(Width, Height)), new Color(48, 48, 48, 220));
            SetQuad(4, new Rectangle(Position, new Vector2(Width, TitleBarHeight)), new Color(40, 80, 160));
            Game.RenderVertices(_frame, 0, 8, PrimitiveType.Quads);
            _title.Position = Position + new Vector2(6, 2);
            _title.Render(Game);
        }

        /// <summary>
        /// Writes the rectangle's corners clockwise from the top-left into the four slots starting
        /// at first, and leaves texture coordinates as they are.
        /// </summary>
        private void SetQuad(int first, Rectangle r, Color color)
        {
            Vector2[] corners = { r.Position, new Vector2(r.Right, r.Top), new Vector2(r.Right, r.Bottom), new Vector2(r.Left, r.Bottom) };
            for (int i = 0; i < 4; i++)
            {
                _frame[first + i].Position = corners[i];
                _frame[first + i].Color = color;
            }
        }
    }
}
