/*
 * Runs a snake round on a 25×17 grid of 32-pixel cells, with each step advanced by the snake
 * engine. Update runs one engine step only after a set number of ticks, feeding in the direction
 * from the last key pressed. The engine's apple and game-over events change the score, the speed
 * and the running flag. Render draws the apple, head and body from the engine's current cells each
 * frame. Once the round ends, a game-over text is typed out and then blinks, and any key returns
 * to the menu.
 */
using System;
using Smart2DGameFramework;
using Smart2DGameFramework.Window;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.ScenesAndObjects;
using Snake;
using Smart2DGameFramework.Graphics.Particles;

namespace Fenmenex
{
	public class ScnGame : GameScene
	{
		private SnakeEngine _engine;
		/// <summary>
		/// Number of ticks skipped between snake steps. At 30 a step happens every 31st update.
		/// Eating apples lowers it to a floor of 5.
		/// </summary>
		private int _updateDelay = 30;
		private Sprite _apple;
		private Sprite _head;
		private Sprite _body;
		private int _updatesSkipped;
		private int _score;
		private bool _running;
		/// <summary>
		/// Starts on a key with no mapping, so the engine gets Direction.None until a movement key
		/// is pressed.
		/// </summary>
		private KeyCode _lastKey = KeyCode.Return;
		private Text _info;
		private Shape _line;
		private Text _gameOver;
		private int _currentChar;
		private bool _gameOverVisible;
		private string _gameOverString = "Koniec gry";
		private ParticleSystem _particleSystem;
		private CircularEmitter _appleEmitter;

		public ScnGame(GameHandler game)
		: base(game)
		{
			// At 32 pixels per cell, 25×17 cells fill 800×544 pixels. That leaves the strip below
			// y=544 for the separator line and the info text.
			_engine = new SnakeEngine(25,17);
			_engine.OnGameOver += this._engine_OnGameOver;
			_engine.OnAppleEat += this._engine_OnAppleEat;
			_apple = new Sprite(base.Game.Content.Textures["block"]);
			_apple.Color = new Color(255,64,64);
			_apple.Position = ToVector2(_engine.ApplePosition);
			_head = new Sprite(base.Game.Content.Textures["block"]);
			_head.Color = new Color(128,255,64);
			_head.Position = ToVector2(_engine.Head.Position);
			_body = new Sprite(base.Game.Content.Textures["block"]);
			_body.Color = Color.White;
			_info = new Text("Długość: 0 Punkty: 0",base.Game.Content.Fonts["default"],32);
			_info.Position = new Vector2(8,552);
			_line = Shape.Rectangle(new Rectangle(new Vector2(0,544),new Vector2(base.Game.Window.Width,1)),Color.White);
			_gameOver = new Text("",base.Game.Content.Fonts["default"],56);
			_gameOver.Color = Color.Yellow;
			_gameOver.Style = Text.Styles.Bold;
			// The origin is set to half the text's bounds so that the text's centre sits on the
			// window centre. It is recomputed whenever the text grows.
			_gameOver.Origin = new Vector2(_gameOver.AABB.Size.X / 2,_gameOver.AABB.Size.Y / 2);
			_gameOver.Position = new Vector2(base.Game.Window.Width / 2,base.Game.Window.Height / 2);
			_particleSystem = new ParticleSystem();

			Particle p = new Particle();
			p.Graphics = new Sprite(base.Game.Content.Textures["particle"]);
			p.Graphics.Color = new Color(255,32,32,64);
			p.Speed = 1;
			p.MaxLifeTime = 45;
			p.ColorDecrement = new Color(0,0,0,1);
			_appleEmitter = new CircularEmitter(p,60,60,Emitter.EmitterMode.Explode,9,32);
			_appleEmitter.Properties.Position = _apple.Position + new Vector2(8,8);
			_particleSystem.AddComponent(_appleEmitter);
			_running = true;
		}

		private void _engine_OnAppleEat(object sender, EventArgs e)
		{
			// Adds the square of the apples eaten so far, so the third apple is worth 9 points.
			_score += _engine.EatenApples * _engine.EatenApples;
			// Speeds the snake up by one tick per apple, but never below 5.
			if(_updateDelay > 5)
				_updateDelay--;
		}

		private void _engine_OnGameOver(object sender, EventArgs e)
		{
			_running = false;
			_gameOverVisible = true;
		}

		public override void Update()
		{
			base.Update();
			// Also drives the game-over animation, so the letters appear at the snake's current
			// pace.
			if(_updatesSkipped >= _updateDelay)
			{
				if(_running == true)
				{
					SnakeEngine.Direction direction = SnakeEngine.Direction.None;
					switch (_lastKey)
					{
						case KeyCode.s:
						case KeyCode.Down:
						direction = SnakeEngine.Direction.Down;
						break;
						case KeyCode.w:
						case KeyCode.Up:
						direction = SnakeEngine.Direction.Up;
						break;
						case KeyCode.a:
						case KeyCode.Left:
						direction = SnakeEngine.Direction.Left;
						break;
						case KeyCode.d:
						case KeyCode.Right:
						direction = SnakeEngine.Direction.Right;
						break;
					}
					_engine.Update(direction);
					// Keeps the particle burst on the apple's centre; the 8,8 offset is relative
					// to its top-left corner, read from the engine as the apple may just have moved.
					_appleEmitter.Properties.Position = ToVector2(_engine.ApplePosition) + new Vector2(8,8);
					_info.DisplayedString = "Długość: " + _engine.EatenApples.ToString() + " Punkty: " + _score.ToString();
				}
				else
				{
					// Adds one letter per step until the whole string is shown. After that, each
					// step toggles visibility to make it blink.
					if(_currentChar < _gameOverString.Length)
					{
						_gameOver.DisplayedString += _gameOverString[_currentChar];
						_currentChar++;
					}
					else
						_gameOverVisible = !_gameOverVisible;
					_gameOver.Origin = new Vector2(_gameOver.AABB.Size.X / 2,_gameOver.AABB.Size.Y / 2);
				}
				_updatesSkipped = 0;
			}
			else
				_updatesSkipped++;
			_particleSystem.Update();
		}

		public override void Render()
		{
			base.Render();
			_particleSystem.Render(base.Game);
			// Positions are read from the engine on every frame, so drawing always matches the
			// latest step.
			_apple.Position = ToVector2(_engine.ApplePosition);
			_apple.Render(base.Game);
			_head.Position = ToVector2(_engine.Head.Position);
			_head.Render(base.Game);
			// One sprite is moved and drawn again for each body cell instead of keeping a sprite
			// per cell.
			foreach(SnakeEngine.BodyPart bp in _engine.Body)
			{
				_body.Position = ToVector2(bp.Position);
				_body.Render(base.Game);
			}
			_line.Render(base.Game);
			_info.Render(base.Game);
			if(_gameOverVisible == true)
				_gameOver.Render(base.Game);
		}
		
		public override void KeyPressed(object sender, KeyEventArgs e)
		{
			base.KeyPressed(sender, e);
			_lastKey = e.Code;
			// Once the round is over, any key returns to the menu.
			if(_running == false)
				base.Game.CurrentScene = new ScnMenu(base.Game);
		}

		private SnakeEngine.Point ToSnakeEnginePoint(Vector2 vector)
		{
			return new SnakeEngine.Point((int)vector.X / 32,(int)vector.Y / 32);
		}

		/// <summary>
		/// Converts a grid cell to its top-left pixel, e.g. cell (3,2) becomes (96,64).
		/// </summary>
		private Vector2 ToVector2(SnakeEngine.Point point)
		{
			return new Vector2(point.X * 32,point.Y * 32);
		}
	}
}
