/*
 * Runs a falling-block shooter on a 12 by 18 grid of 32-pixel cells that fills the 384 by 576
 * window. Main creates the window and hands control to the game scene. On each bullet alarm, the
 * scene's update moves bullets up one row and removes those that hit a block or leave the top. On
 * each game alarm, it drops every block one row, costs a life for each block that falls off the
 * bottom, and spawns new blocks in row 0. Key presses move and fire. Rendering draws the stars,
 * grid, player, counters and the game-over text.
 */
using System;
using Smart2DGameFramework;
using Smart2DGameFramework.WindowAndInput;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Batching;
using Smart2DGameFramework.Logic;
using System.Collections.Generic;

namespace shooter
{
	class Program
	{
		static GameHandler _game;
		static void Main(string[] args)
		{
			_game = new GameHandler(new Window(new VideoMode(new Vector2(384, 576)), "klocki"));
			_game.ClearColor = Color.Black + new Color(32, 32, 32);
			_game.CurrentScene = new ScnGame(_game);
			_game.Run();
		}
	}
	
	public class ScnGame : GameScene
	{
		QuadBatch quadBatch = new QuadBatch(1000000);
		/// <summary>
		/// Indexed as column, row; true means a block fills that cell.
		/// </summary>
		bool[,] _room = new bool[12, 18];
		Alarm _gameAlarm = new Alarm(60);
		Alarm _bulletsAlarm = new Alarm(5);
		Random _rnd = new Random();
		Text _livesText = new Text("10", Font.Arial);
		int _lives = 10;
		Text _overText = new Text("Koniec gry!", Font.Arial);
		bool _over = false;
		int _playerPos = 6;
		/// <summary>
		/// Bullets hold grid coordinates (column, row), not pixels; OnRender converts them.
		/// </summary>
		List<Vector2> _bullets = new List<Vector2>();
		Shape _player;
		bool _overEnd;
		/// <summary>
		/// Set on every bullet step and cleared by firing, so only one shot is allowed per bullet
		/// step.
		/// </summary>
		bool _canSpawn;
		int _destroyed = 0;

		Vertex[] _stars = new Vertex[2000];

		public ScnGame(GameHandler game) : base (game)
		{
			_livesText.Color = Color.White;
			_overText.Position = new Vector2(192, 260);
			_overText.CharacterSize = 48;
			_overText.Color = Color.Red;
			_overText.Origin = _overText.AABB.Size / 2;
			Init();
			_player = new Shape(new Vector2[] { new Vector2(5, 27), new Vector2(16, 5), new Vector2(27, 27) });
			_player.Color = Color.Gray;
			_player.OutlineColor = Color.DarkGray;
			_player.OutlineWidth = 5;
		}

		/// <summary>
		/// Resets all play state; it is called by the constructor and again on a key press once the
		/// game-over animation has finished.
		/// </summary>
		private void Init()
		{
			for (int i = 0; i < 12; i++)
			{
				for (int j = 0; j < 18; j++)
				{
					_room[i, j] = false;
				}
			}
			_lives = 10;
			_overText.Rotation = 0;
			_overText.Scale = new Vector2(0.05f, 0.05f);
			_overEnd = false;
			_destroyed = 0;
			_over = false;
			_bullets.Clear();

			for (int i = 0; i < _stars.Length; i++)
			{
				var v = new Vertex();
				// The upper bounds of Next are exclusive, so stars land within 0–384 by 0–576.
				v.Position = new Vector2(_rnd.Next(0, 385), _rnd.Next(0, 577));
				v.Color = Color.White;
				_stars[i] = v;
			}
		}



		public override void OnUpdate()
		{
			base.OnUpdate();

			if(_lives <= 0)
			{
				_over = true;
			}

			if (!_over)
			{
				for (int i = 0; i < _stars.Length; i++)
				{
					Vertex _star = _stars[i];
					// Stars fall one pixel per update and wrap to the top once below 577.
					_star.Position = new Vector2(_star.Position.X, _star.Position.Y + 1);
					if (_star.Position.Y > 577)
					{
						_star.Position = new Vector2(_star.Position.X, 0);
					}
					_stars[i] = _star;
				}

				_bulletsAlarm.Update();
				if (_bulletsAlarm.IsElapsed)
				{

					_canSpawn = true;
					// A bullet fired at row 17 reaches row 0 after 17 steps and is dropped on the
					// next step, at row -1.
					for (int i = 0; i < _bullets.Count; i++)
					{
						_bullets[i] = new Vector2(_bullets[i].X, _bullets[i].Y - 1);
					}
					for (int i = 0; i < 12; i++)
					{
						for (int j = 0; j < 18; j++)
						{
							// Indices are gathered in ascending order and removed from the end so
							// earlier indices stay valid.
							List<int> toremove = new List<int>();
							for (int k = 0; k < _bullets.Count; k++)
							{
								if (_bullets[k].Y < 0)
								{
									toremove.Add(k);
								}
								else if (_room[i, j] && _bullets[k].X == i && _bullets[k].Y == j)
								{
									_room[i, j] = false;
									_destroyed++;
									toremove.Add(k);
								}
							}
							for (int r = toremove.Count - 1; r >= 0; r--)
							{
								_bullets.RemoveAt(toremove[r]);
							}
						}
					}
				}
				_gameAlarm.Update();
				if (_gameAlarm.IsElapsed)
				{
					for (int i = 0; i < 12; i++)
					{
						// Scan each column bottom-up so a block moved down this tick is not moved
						// again when its new cell is visited. A block that falls into a bullet's
						// cell is hit there, as the bullet step would hit it.
						for (int j = 17; j >= 0; j--)
						{
							if (_room[i, j])
							{
								_room[i, j] = false;
								if (j < 17)
								{
									if (_bullets.Remove(new Vector2(i, j + 1)))
										_destroyed++;
									else
										_room[i, j + 1] = true;
								}
								else
									_lives--;
							}
						}
					}
					// Starts at 8 and loses one for each threshold (20, 40, … 160) that _destroyed
					// exceeds; for example, 45 destroyed gives 6. Past 160 it reaches 0, and 2 is
					// used instead.
					int spawnrate = 8;
					for(int i = 1; i <= 8; i++)
					{
						if(_destroyed > i * 20)
						{
							spawnrate--;
						}
					}
					if (spawnrate <= 0)
						spawnrate = 2;
					for (int i = 0; i < 12; i++)
					{
						// True only when Next returns spawnrate - 1, giving a chance of one in
						// spawnrate per free column.
						if (!_room[i, 0] && _rnd.Next(0, spawnrate) >= spawnrate - 1)
							_room[i, 0] = true;
					}
				}
			}
		}

		public override void OnRender()
		{
			base.OnRender();

			Game.RenderVertices(_stars, 0, (uint)_stars.Length, PrimitiveType.Points);

			quadBatch.Begin();
			for (int i = 0; i < 12; i++)
			{
				for (int j = 0; j < 18; j++)
				{
					if(_room[i, j])
					{
						RenderQuad(quadBatch, new Vector2(i * 32, j * 32), Color.Gray);
					}
				}
			}
			foreach(Vector2 _bullet in _bullets)
			{
				// The 8-pixel square's top-left corner sits at the cell centre.
				RenderQuad(quadBatch, new Vector2(_bullet.X * 32 + 16, _bullet.Y * 32 + 16), Color.DarkGray, 8);
			}
			quadBatch.End();
			quadBatch.Render(Game);

			// y = 544 is row 17, the row new bullets start in.
			_player.Position = new Vector2(_playerPos * 32, 544);
			_player.Render(Game);

			_livesText.DisplayedString = _lives.ToString() + "     " + _destroyed.ToString();
			_livesText.Render(Game);

			if (_over)
			{
				// Advances once per rendered frame; the scale grows from 0.05 by 0.001 and reaches
				// 1 after about 950 frames, which then permits a restart.
				_overText.Rotation = GameMath.AdjustDirection(_overText.Rotation + 2);
				_overText.Scale += new Vector2(0.001f, 0.001f);
				if(_overText.Scale.X >= 1 || _overText.Scale.Y >= 1)
				{
					_overText.Scale = Vector2.One;
					_overEnd = true;
				}
				_overText.Render(Game);
			}
		}

		public override void OnKeyPressed(KeyEventArgs e)
		{
			base.OnKeyPressed(e);

			if (!_over)
			{
				switch (e.Code)
				{
					case Keyboard.Key.A:
					case Keyboard.Key.Left:
						_playerPos--;
						break;
					case Keyboard.Key.D:
					case Keyboard.Key.Right:
						_playerPos++;
						break;
					case Keyboard.Key.Space:
						if(_canSpawn)
						{
							_bullets.Add(new Vector2(_playerPos, 17));
							_canSpawn = false;
						}
						break;
				}
				// Wraps the player across columns 0–11.
				if (_playerPos < 0)
					_playerPos = 11;
				if (_playerPos >= 12)
					_playerPos = 0;
			}
			else
			{
				if (_overEnd)
					Init();
			}
		}

		/// <summary>
		/// Draws a black shadow offset by 2 pixels, then nested squares, each 1 pixel inset, 2
		/// pixels smaller and slightly lighter. Size 32 gives eight layers (i = 1, 3 … 15); size 8
		/// gives two.
		/// </summary>
		private void RenderQuad(QuadBatch qb, Vector2 position, Color startColor, float size = 32)
		{
			Color color = startColor;

			Vector2 pos = position;
			float s = size;
			qb.Add(new Rectangle(position + Vector2.One * 2, new Vector2(size, size)), Color.Black);
			for (int i = 1; i < size / 2; i += 2)
			{
				qb.Add(new Rectangle(pos, new Vector2(s, s)), color);
				pos += Vector2.One;
				s -= 2;
				color += new Color(3, 3, 3);
			}
		}
	}
}
