using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Utilities;
using Smart2DGameFramework.Window;

namespace Smart2DGameFramework
{
    /// <summary>
    /// Textures and fonts, by name.
    /// </summary>
    public class Content
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();

        public Dictionary<string, Texture> Textures { get { return _textures; } }
        public Dictionary<string, Font> Fonts { get { return _fonts; } }
    }

    /// <summary>
    /// Runs the game: the window, its events, the current scene and the game loop.
    /// </summary>
    public class GameHandler
    {
        private readonly Smart2DGameFramework.Window.RenderWindow _window;
        private readonly Content _content = new Content();
        private readonly Utilities.Console _console = new Utilities.Console();
        private GameComponent _currentScene;
        private bool _running;
        private int _gameSpeed = 60;
        private int _maxSkippedFrames = 5;
        private int _fps, _ups;
        private Color _clearColor = Color.Black;
        private bool _clearingWindow = true;

        /// <summary>
        /// Occurs after each update of the scene.
        /// </summary>
        public event EventHandler Updated;
        /// <summary>
        /// Occurs before the scene is rendered (after the window is cleared).
        /// </summary>
        public event EventHandler Rendering;
        /// <summary>
        /// Occurs after the scene is rendered, before the window is shown.
        /// </summary>
        public event EventHandler Rendered;

        public GameHandler(Smart2DGameFramework.Window.RenderWindow window)
        {
            _window = window;
            _console.CommandExecuted += (s, e) =>
            {
                Logic.GameScene scene = _currentScene as Logic.GameScene;
                if (scene != null) scene.OnCommandExecuted(e);
            };
        }

        public Smart2DGameFramework.Window.RenderWindow Window { get { return _window; } }

        /// <summary>
        /// The scene that gets the updates, renders and input: a ScenesAndObjects.GameScene or a Logic.GameScene.
        /// </summary>
        public GameComponent CurrentScene { get { return _currentScene; } set { _currentScene = value; } }

        public Content Content { get { return _content; } }
        public Utilities.Console Console { get { return _console; } }

        /// <summary>
        /// Updates per second.
        /// </summary>
        public int GameSpeed { get { return _gameSpeed; } set { _gameSpeed = value; } }

        /// <summary>
        /// How many renders may be skipped in a row to catch up with the updates.
        /// </summary>
        public int MaxSkippedFrames { get { return _maxSkippedFrames; } set { _maxSkippedFrames = value; } }

        /// <summary>
        /// Renders in the last whole second.
        /// </summary>
        public int Fps { get { return _fps; } }

        /// <summary>
        /// Updates in the last whole second.
        /// </summary>
        public int Ups { get { return _ups; } }

        public Color ClearColor { get { return _clearColor; } set { _clearColor = value; } }
        public bool ClearingWindow { get { return _clearingWindow; } set { _clearingWindow = value; } }

        /// <summary>
        /// Turns the game loop until the window is closed or Exit is called: GameSpeed updates a
        /// second, and a render after them, skipping at most MaxSkippedFrames renders to catch up.
        /// </summary>
        public void Run()
        {
            _running = true;
            Stopwatch clock = Stopwatch.StartNew();
            double next = 0, second = 1000;
            int frames = 0, updates = 0;
            while (_running && _window.BaseWindow.IsOpened())
            {
                DispatchEvents();
                double now = clock.Elapsed.TotalMilliseconds;
                if (now >= second)
                {
                    _fps = frames; _ups = updates;
                    frames = updates = 0;
                    second = now + 1000;
                }
                if (!_running || now < next || _gameSpeed <= 0)
                {
                    Thread.Sleep(1);
                    continue;
                }
                for (int skipped = 0; _running && now >= next && (skipped == 0 || skipped <= _maxSkippedFrames); skipped++)
                {
                    Update();
                    updates++;
                    next += 1000.0 / _gameSpeed;
                }
                // too far behind: give up the lost time rather than hurry on
                if (now >= next) next = now;
                if (_running)
                {
                    Render();
                    frames++;
                }
            }
            _running = false;
            if (_window.BaseWindow.IsOpened()) _window.BaseWindow.Close();
        }

        /// <summary>
        /// Ends Run and closes the window.
        /// </summary>
        public void Exit()
        {
            _running = false;
            _window.BaseWindow.Close();
        }

        /// <summary>
        /// Updates the scene, then raises Updated.
        /// </summary>
        public void Update()
        {
            if (_currentScene != null) _currentScene.Update();
            if (Updated != null) Updated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the window (when ClearingWindow), raises Rendering, renders the scene and the
        /// console, raises Rendered and shows the frame.
        /// </summary>
        public void Render()
        {
            if (_clearingWindow) _window.BaseWindow.Clear(_clearColor.ToSFML());
            if (Rendering != null) Rendering(this, EventArgs.Empty);
            if (_currentScene != null) _currentScene.Render();
            if (Rendered != null) Rendered(this, EventArgs.Empty);
            _console.Render(this);
            _window.BaseWindow.Display();
        }

        public void RenderVertices(Vertex[] vertices, uint start, uint count, PrimitiveType type)
        {
            RenderStates.Draw(_window.BaseWindow.Handle, false, vertices, start, count, type, new RenderStates(BlendMode.Alpha).ToSFML(IntPtr.Zero));
        }

        /// <summary>
        /// Hands the window's waiting events to the current scene in Smart2D form; while the
        /// console is visible, typed text and keys go to it instead.
        /// </summary>
        public void DispatchEvents()
        {
            SFML.EventNative e;
            while (_window.BaseWindow.PollEvent(out e))
            {
                GameComponent s = _currentScene;
                switch (e.Type)
                {
                    case 0: // closed
                        Exit();
                        return;
                    case 4: // text entered
                        if (_console.Visible) _console.TextEntered(e.A);
                        break;
                    case 5: // key pressed
                    case 6: // key released
                        if (_console.Visible || s == null) break;
                        KeyEventArgs key = new KeyEventArgs(EnumTranslator.TranslateKeyCodeToSmart2D((SFML.Window.KeyCode)e.A));
                        if (e.Type == 5) s.KeyPressed(this, key); else s.KeyReleased(this, key);
                        break;
                    case 7: // mouse wheel moved: delta, x, y
                        if (s != null) s.MouseWheelMoved(this, new MouseWheelEventArgs(e.A, new Vector2(e.B, e.C)));
                        break;
                    case 9: // mouse button pressed: button, x, y
                    case 10:
                        if (s == null) break;
                        MouseButtonEventArgs button = new MouseButtonEventArgs(EnumTranslator.TranslateMouseButtonToSmart2D((SFML.Window.MouseButton)e.A), new Vector2(e.B, e.C));
                        if (e.Type == 9) s.MouseButtonPressed(this, button); else s.MouseButtonReleased(this, button);
                        break;
                    case 11: // mouse moved: x, y
                        if (s != null) s.MouseMoved(this, new MouseMoveEventArgs(new Vector2(e.A, e.B)));
                        break;
                    case 12:
                        if (s != null) s.MouseEntered(this, EventArgs.Empty);
                        break;
                    case 13:
                        if (s != null) s.MouseLeft(this, EventArgs.Empty);
                        break;
                    case 14: // joystick button pressed: joystick, button
                    case 15:
                        if (s == null) break;
                        JoyButtonEventArgs joyButton = new JoyButtonEventArgs((uint)e.A, (uint)e.B);
                        if (e.Type == 14) s.JoyButtonPressed(this, joyButton); else s.JoyButtonReleased(this, joyButton);
                        break;
                    case 16: // joystick moved: joystick, axis, position
                        if (s != null) s.JoyMoved(this, new JoyMoveEventArgs((uint)e.A, EnumTranslator.TranslateJoyAxisToSmart2D((SFML.Window.JoyAxis)e.B), BitConverter.ToSingle(BitConverter.GetBytes(e.C), 0)));
                        break;
                }
            }
        }
    }
}
