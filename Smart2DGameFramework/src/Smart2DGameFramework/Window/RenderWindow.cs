namespace Smart2DGameFramework.Window
{
    /// <summary>
    /// The game's window, wrapping the SFML render window.
    /// </summary>
    public class RenderWindow
    {
        private SFML.Graphics.RenderWindow _window;
        private uint _width, _height;
        private bool _vsync;

        public RenderWindow(string title, uint width, uint height)
        {
            _width = width;
            _height = height;
            _window = new SFML.Graphics.RenderWindow(width, height, title);
        }

        public uint Width { get { return _width; } }
        public uint Height { get { return _height; } }

        public bool UseVerticalSynchronization
        {
            get { return _vsync; }
            set { _vsync = value; _window.UseVerticalSync(value); }
        }

        /// <summary>
        /// The SFML render window.
        /// </summary>
        public SFML.Graphics.RenderWindow BaseWindow { get { return _window; } }
    }

    /// <summary>
    /// A view of the scene: which part of it the window shows.
    /// </summary>
    public class View
    {
        private SFML.Graphics.View _view;

        public View(SFML.Graphics.View view) { _view = view; }

        public Vector2 Center
        {
            get { return new Vector2(_view.Center.X, _view.Center.Y); }
            set { _view.Center = value.ToSFML(); }
        }

        public SFML.Graphics.View TranslateToSFML() { return _view; }
    }
}
