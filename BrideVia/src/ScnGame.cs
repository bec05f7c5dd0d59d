/*
 * Runs a spray-paint scene. Holding the left mouse button inside the canvas scatters random points
 * of the selected colour onto an off-screen surface, and a sprite draws that surface each frame.
 * The colour starts as a random value. While Space has picking mode switched on, the colour is
 * instead taken from the desktop pixel under the cursor, read through Win32 calls on a timer that
 * only advances in that mode. Other keys change the spray radius and point count, clear or save
 * the canvas, and toggle the console; a clear waits until the next update.
 */
using System;
using System.Runtime.InteropServices;


using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Logic;
using Smart2DGameFramework.WindowAndInput;

namespace BrideVia
{
    public class ScnGame : GameScene
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hDC, int x, int y);

        /// <summary>
        /// Device context of the whole desktop, so pixels outside the game window can be sampled.
        /// </summary>
        IntPtr _desktopHandle = IntPtr.Zero;
        Sprite _selectedColorSprite;
        Text _infoColorText;
        Text _infoText2;
        bool _choosingColor = false;
        Alarm _chooseColorAlarm;
        /// <summary>
        /// Largest distance in pixels between a spray point and the cursor.
        /// </summary>
        float _spraySize = 16;
        /// <summary>
        /// Number of points added per update while painting; OnKeyPressed keeps it at 1 or more.
        /// </summary>
        int _sprayChance = 32;
        Surface _drawingSurface;
        Sprite _drawingSurfaceSprite;
        Rectangle _surfaceArea;
		Random _rand;
		/// <summary>
		/// Set by the C key and reset in OnUpdate once the surface has been cleared.
		/// </summary>
		bool _clrSurf = false;

        public ScnGame(GameHandler game) : base(game)
        {
			_rand = new System.Random();
            IntPtr desk = GetDesktopWindow();
            System.Console.WriteLine(desk.ToString());
            _desktopHandle = GetDC(desk);
            System.Console.WriteLine(_desktopHandle.ToString());

            _selectedColorSprite = new Sprite(new Texture(new Image(new Vector2(64, 64), Color.White)));
            _selectedColorSprite.Position = new Vector2(8, 8);
            _selectedColorSprite.Color = new Color((byte)_rand.Next(0, 256), (byte)_rand.Next(0, 256), (byte)_rand.Next(0, 256));
            // The interval is a tenth of GameSpeed; the alarm only counts when OnUpdate advances
            // it.
            _chooseColorAlarm = new Alarm(game.GameSpeed / 10);
            _chooseColorAlarm.Elapsed += new EventHandler(_chooseColorAlarm_Elapsed);
            _infoColorText = new Text("Aby wybrać kolor wciśnij SPACJĘ", Font.ArialBlack);
            _infoColorText.CharacterSize = 16;
            _infoColorText.Position = new Vector2(88, 16);

            _drawingSurface = new Surface(784, 480);
            _drawingSurface.Clear(Color.Black);
            _drawingSurfaceSprite = new Sprite(_drawingSurface.Texture);
            _drawingSurfaceSprite.Position = new Vector2(8, 80);
            // Hit-test area in window coordinates: at (8,80) with size 784x480 it covers x from 8
            // to 792 and y from 80 to 560.
            _surfaceArea = new Rectangle(_drawingSurfaceSprite.Position, _drawingSurfaceSprite.Texture.Size);
            _infoText2 = new Text("C - wyczyść | S - zapisz | LPM - rysuj | Q/W - wielkość spray | E/R - częst. spray", Font.ArialBlack);
            _infoText2.Position = new Vector2(8, 570);
            _infoText2.CharacterSize = 16;
        }

        void _chooseColorAlarm_Elapsed(object sender, EventArgs e)
        {
            int pixel = GetPixel(_desktopHandle, (int)Mouse.GetPosition().X, (int)Mouse.GetPosition().Y);
            // GetPixel packs the colour as 0x00BBGGRR, so the low byte is red, the next byte green
            // and the third blue.
            _selectedColorSprite.Color = new Color((byte)(pixel & 0x000000FF), (byte)((pixel & 0x0000FF00) >> 8), (byte)((pixel & 0x00FF0000) >> 16));
        }

        public override void OnRender()
        {
            base.OnRender();
            _selectedColorSprite.Render(Game);
            _infoColorText.Render(Game);
            _infoText2.Render(Game);
            _drawingSurfaceSprite.Render(Game);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The alarm only advances while picking, so the desktop is sampled only in that mode.
            if (_choosingColor) { _chooseColorAlarm.Update(); }
            if(_clrSurf)
			{
				_drawingSurface.Clear(Color.Black);
				// Display follows every change to the surface, as it does after spraying below.
				_drawingSurface.Display();
				_clrSurf = false;
			}
            
            Vector2 mousePosition = Mouse.GetPosition(Game.Window);
            if (Mouse.IsButtonPressed(Mouse.Button.Left) && _surfaceArea.IsPointInside(mousePosition))
            {
                Vertex[] vertices = new Vertex[_sprayChance];
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Color = _selectedColorSprite.Color;
                    // Each point gets a random radius up to _spraySize and a random angle, then is
                    // shifted into surface coordinates; for example, cursor (108,180) minus sprite
                    // position (8,80) gives a centre of (100,100).
                    vertices[i].Position = GameMath.LengthDir(GameMath.RandomFloat(_rand, 0, _spraySize), GameMath.RandomFloat(_rand, 0, 360)) + mousePosition - _drawingSurfaceSprite.Position;
                }
                // Additive blending adds colour onto what is already painted, so repeated passes
                // brighten an area.
                _drawingSurface.RenderVertices(vertices, PrimitiveType.Points, new RenderStates(BlendMode.Add));
                _drawingSurface.Display();
            }
        }

        public override void OnKeyPressed(KeyEventArgs e)
        {
            base.OnKeyPressed(e);

            switch (e.Code)
            {
                case Keyboard.Key.Q: _spraySize--; break;
                case Keyboard.Key.W: _spraySize++; break;
                case Keyboard.Key.E: _sprayChance -= 5; break;
                case Keyboard.Key.R: _sprayChance += 5; break;
                case Keyboard.Key.C: _clrSurf = true; break;
				case Keyboard.Key.S:
					System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
					System.Windows.Forms.DialogResult result = save.ShowDialog();
					// Mono's WinForms takes the closed dialog off the screen only when its messages are handled.
					System.Windows.Forms.Application.DoEvents();
					// A cancelled dialog leaves the canvas unsaved.
					if(result != System.Windows.Forms.DialogResult.OK || !save.CheckPathExists) {break;}
					 _drawingSurface.Texture.ToImage().SaveToFile(save.FileName);
					 break;
                case Keyboard.Key.Space: _choosingColor = !_choosingColor; _infoColorText.DisplayedString = _choosingColor ? "Możesz wybierać kolor spoza okna. Wystarczy że nakierujesz\ntam myszką i wciśniesz SPACJĘ." : "Aby wybrać kolor wciśnij spację"; break;
                case Keyboard.Key.F1: Game.Console.Visible = !Game.Console.Visible; break;
            }

            // The clamp runs after any key. E on a count of 3 gives -2, which is reset to 1, so
            // the vertex array size in OnUpdate stays positive.
            if (_sprayChance <= 0) { _sprayChance = 1; }
        }

        public override void OnCommandExecuted(Smart2DGameFramework.Utilities.CommandExecutedEventArgs e)
        {
            base.OnCommandExecuted(e);
            // Lets the console command "hide" close the console, just as F1 toggles it.
            if (e.FullCommand == "hide") { Game.Console.Visible = false; }
        }
    }
}
