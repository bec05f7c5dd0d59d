/*
 * Tests the Fenmenex menu and its snake game in two ways. Menu() builds the GameHandler, content
 * and ScnMenu and runs one Update; RunMain runs the real Program.Main on a background thread,
 * waits for its static diagnostics text, and hooks Updated so a callback can act on numbered
 * updates and end the loop. NewGame enters the game from the menu and fixes the engine's head and
 * apple by reflection, and Step advances until the snake moves once. The last test drives
 * SnakeEngine alone to check steering, wrapping, growth and collision.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Fenmenex;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Particles;
using Smart2DGameFramework.Window;
using Snake;
using Xunit;
using D = Snake.SnakeEngine.Direction;
using P = Snake.SnakeEngine.Point;
using V = Smart2DGameFramework.Vector2;

namespace Smart2DGameFramework.Tests
{
	public class FenmenexTests : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly Type Program = typeof(ScnMenu).Assembly.GetType("Fenmenex.Program");
		readonly string _cwd = Environment.CurrentDirectory;
		GameHandler _game;

		/// <summary>
		/// The game's files load relative to this directory.
		/// </summary>
		public FenmenexTests() { Environment.CurrentDirectory = new Uri(new Uri(typeof(FenmenexTests).Assembly.CodeBase), "../../Fenmenex").LocalPath; }
		/// <summary>
		/// _game stays null in the tests that go through RunMain.
		/// </summary>
		public void Dispose() { _game?.Exit(); Environment.CurrentDirectory = _cwd; }

		/// <summary>
		/// Given a Type, reads a static field with a null target; otherwise reads an instance field
		/// of the object.
		/// </summary>
		static T Get<T>(object o, string f) => (T)(o as Type ?? o.GetType()).GetField(f, Any).GetValue(o is Type ? null : o);
		static void Set(object o, string f, object v) => o.GetType().GetField(f, Any).SetValue(o, v);
		void Key(GameComponent s, KeyCode k) => s.KeyPressed(_game, new KeyEventArgs(k));
		void Updates(int n) { for (int i = 0; i < n; i++) _game.Update(); }

		ScnMenu Menu() // as Program.Main does
		{
			_game = new GameHandler(new RenderWindow("LIGA 24 - Karuzela", 800, 600));
			_game.Content.Fonts.Add("default", new Font(Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + @"\arial.ttf"));
			// The texture paths are joined with backslashes to the directory set in the
			// constructor.
			_game.Content.Textures.Add("particle", new Texture(Environment.CurrentDirectory + @"\particle.png"));
			_game.Content.Textures.Add("block", new Texture(Environment.CurrentDirectory + @"\block.png"));
			ScnMenu m = new ScnMenu(_game);
			_game.CurrentScene = m;
			// Every menu test starts after exactly one update.
			_game.Update();
			return m;
		}

		// Program.Main on a thread; onUpdate runs in its loop, true ends it
		static bool RunMain(Func<GameHandler, int, bool> onUpdate)
		{
			// The static field outlives a test, so it is cleared first; otherwise the wait below
			// could see a previous run's text.
			Program.GetField("_diagnostics", Any).SetValue(null, null);
			Thread t = new Thread(() => Program.GetMethod("Main", Any).Invoke(null, null)) { IsBackground = true };
			t.Start();
			// Waits up to 10 s for this run's Main to create its diagnostics text.
			Assert.True(SpinWait.SpinUntil(() => Get<Text>(Program, "_diagnostics") != null, 10000));
			GameHandler game = Get<GameHandler>(Program, "_game");
			int n = 0;
			// n counts updates from 1; the loop exits when the callback returns true.
			game.Updated += (s, e) => { if (onUpdate(game, ++n)) game.Exit(); };
			// True only if Main itself returns within 15 s.
			return t.Join(15000);
		}

		[Fact]
		public void Start_ShowsCarouselHintParticlesAndFpsUps()
		{
			ScnMenu m = null;
			Assert.True(RunMain((g, n) => { m = (ScnMenu)g.CurrentScene; return n >= 90; }));
			GameHandler game = Get<GameHandler>(Program, "_game");
			Assert.Equal((800u, 600u, Color.Black), (game.Window.Width, game.Window.Height, game.ClearColor));
			Assert.Matches("^FPS: [1-9][0-9]* UPS: [1-9][0-9]*$", Get<Text>(Program, "_diagnostics").DisplayedString);
			Text[] t = Get<Text[]>(m, "_texts");
			Assert.Equal("Nowa gra - Snake", t[0].DisplayedString);
			// Items 5, 0 and 1 sit at the left, centre and right slots. The side items are at
			// scale 0.7 and alpha 127, the centre one at full size and alpha 255, and all three
			// are bold and turned 30.
			foreach (var (i, x, y, s, a) in new[] { (5, 200, 450, 0.7f, 127), (0, 400, 300, 1f, 255), (1, 600, 150, 0.7f, 127) })
				Assert.Equal((new V(x, y), new V(s, s), new Color(255, 255, 0, (byte)a), Text.Styles.Bold, 30f), (t[i].Position, t[i].Scale, t[i].Color, t[i].Style, t[i].Rotation));
			// the centre word's middle sits on its slot
			Assert.InRange(GameMath.PointDistance(t[0].BoundingCircle.Center, new V(400, 300)), 0, 15);
			Assert.StartsWith("Ruch: ", Get<Text>(m, "_downText").DisplayedString);
			Assert.Contains(Get<List<Particle>>(Get<ParticleSystem>(m, "_particleSystem"), "_particles"), p => p.Position.X > 20 && p.Position.Y > 20 && p.Color.B == 255);
		}

		[Fact]
		public void KeysAndDrags_SlideToTheNeighbourOver31Updates_Wrapping()
		{
			ScnMenu m = Menu();
			// The zeros at indices 4 and 5 are never sent; those two rounds drag right (to x 450)
			// and left (to x 350) instead. In the other rounds the press and release share one
			// point.
			KeyCode[] keys = { KeyCode.Right, KeyCode.d, KeyCode.w, KeyCode.Up, 0, 0, KeyCode.Left, KeyCode.a, KeyCode.s, KeyCode.Down };
			for (int i = 0, at = 0; i < 10; i++)
			{
				if (i != 4 && i != 5) Key(m, keys[i]);
				m.MouseButtonPressed(_game, new MouseButtonEventArgs(MouseButton.Left, new V(400, 300)));
				m.MouseButtonReleased(_game, new MouseButtonEventArgs(MouseButton.Left, new V(i == 4 ? 450 : i == 5 ? 350 : 400, 300)));
				// A slide takes longer than 31 updates: the index only changes after two more.
				Updates(31);
				Key(m, i < 5 ? KeyCode.Left : KeyCode.Right); // ignored while sliding
				Assert.Equal(at, Get<int>(m, "_current"));
				Updates(2);
				// Right, d, w, Up and a rightward drag each step back by one (+5 mod 6); the rest
				// step forward. For example, 0 becomes 5 and then 4.
				at = (at + (i < 5 ? 5 : 1)) % 6;
				Assert.Equal(at, Get<int>(m, "_current"));
				// After the slide the new current item sits in the centre slot.
				Assert.Equal(new V(400, 300), Get<Text[]>(m, "_texts")[at].Position);
			}
		}

		[Fact]
		public void Enter_ShowsTheItemsMessageFor90Updates()
		{
			ScnMenu m = Menu();
			Text down = Get<Text>(m, "_downText");
			string hint = down.DisplayedString;
			foreach (string message in new[] { "Nie znaleziono zapisu", "Autorzy: ", "Wkrótce :)", "http://www.gmclan.org/" })
			{
				Key(m, KeyCode.Left);
				// Each Left moves to the next item, and 33 updates let the slide finish.
				Updates(33);
				Key(m, KeyCode.Return);
				// The message is still showing after 90 updates; the very next update restores the
				// hint.
				Updates(90);
				Assert.StartsWith(message, down.DisplayedString);
				_game.Update();
				Assert.Equal(hint, down.DisplayedString);
			}
		}

		[Fact]
		public void EnterOnZakoncz_EndsTheProgram()
		{
			Assert.True(RunMain((g, n) =>
			{
				// Right at update 5 moves the menu, and Return at update 45, after the slide,
				// chooses that item. The callback never ends the loop, so RunMain passes only if
				// the program exits on its own.
				if (n == 5 || n == 45) Key(g.CurrentScene, n == 5 ? KeyCode.Right : KeyCode.Return);
				return false;
			}));
		}

		ScnGame NewGame(out SnakeEngine e) // head at 5,5 going down, apple out of the way
		{
			// Return on the first menu item replaces the menu with a ScnGame.
			Key(Menu(), KeyCode.Return);
			ScnGame g = Assert.IsType<ScnGame>(_game.CurrentScene);
			e = Get<SnakeEngine>(g, "_engine");
			Set(e, "_head", new SnakeEngine.BodyPart(new P(5, 5), D.Down));
			Set(e, "_applePosition", new P(20, 15));
			return g;
		}

		void Step(ScnGame g) // one move of the snake
		{
			// A move takes _updateDelay + 1 updates. The delay is read at the start, so a faster
			// delay after eating applies from the next call.
			for (int i = Get<int>(g, "_updateDelay"); i >= 0; i--) { _game.Update(); _game.Render(); }
		}

		[Fact]
		public void NewGame_SnakeSteersEatsScoresBurstsAndSpeedsUp()
		{
			ScnGame g = NewGame(out SnakeEngine e);
			Assert.Equal((25, 17), (e.Width, e.Height));
			// Each turn is checked after one move. Left straight after Right, s while going up, d
			// while going left and Up while going down are reversals that get ignored, so the
			// snake keeps going. That gives (6,5), (7,5), (7,4), (7,3), (6,3), (5,3), (5,4),
			// (5,5).
			foreach (var (k, x, y) in new[] { (KeyCode.Right, 6, 5), (KeyCode.Left, 7, 5), (KeyCode.w, 7, 4), (KeyCode.s, 7, 3),
				(KeyCode.a, 6, 3), (KeyCode.d, 5, 3), (KeyCode.Down, 5, 4), (KeyCode.Up, 5, 5) })
			{
				Key(g, k);
				Step(g);
				Assert.Equal(new P(x, y), e.Head.Position);
			}
			for (int n = 1; n <= 2; n++)
			{
				P a = e.Head.Position;
				// Putting the apple on the head makes the next move eat it.
				Set(e, "_applePosition", a);
				Step(g);
				// Each apple adds one body part and takes one update off the delay of 30.
				Assert.Equal((n, 30 - n), (e.Body.Count, Get<int>(g, "_updateDelay")));
				// The emitter is moved to the new apple's cell, 32 pixels per cell plus 8.
				Assert.Equal(new V(e.ApplePosition.X * 32 + 8, e.ApplePosition.Y * 32 + 8), Get<CircularEmitter>(g, "_appleEmitter").Properties.Position);
			}
			Assert.Equal("Długość: 2 Punkty: 5", Get<Text>(g, "_info").DisplayedString);
		}

		[Fact]
		public void HeadOnBody_TypesKoniecGryThenBlinks_AnyKeyBackToMenu()
		{
			ScnGame g = NewGame(out SnakeEngine e);
			// Four apples give a body long enough for the head to run into.
			for (int i = 0; i < 4; i++) { Set(e, "_applePosition", e.Head.Position); Step(g); }
			Set(e, "_applePosition", new P(20, 15));
			// Right, Up and Left curl the head back beside its own body; the next move hits it.
			foreach (KeyCode k in new[] { KeyCode.Right, KeyCode.Up, KeyCode.Left }) { Key(g, k); Step(g); }
			Step(g);
			Assert.False(Get<bool>(g, "_running"));
			Text over = Get<Text>(g, "_gameOver");
			// Each step after the game ends shows one more character of the text.
			for (int i = 1; i <= 10; i++) { Step(g); Assert.Equal("Koniec gry".Substring(0, i), over.DisplayedString); }
			Assert.Equal(Color.Yellow, over.Color);
			// Once the text is complete, each step flips its visibility.
			for (int i = 0; i < 2; i++) { bool shown = Get<bool>(g, "_gameOverVisible"); Step(g); Assert.NotEqual(shown, Get<bool>(g, "_gameOverVisible")); }
			// Any key returns to the menu.
			Key(g, KeyCode.x);
			Assert.IsType<ScnMenu>(_game.CurrentScene);
		}

		[Fact]
		public void SnakeRules_ReversalIgnored_WrapsAtEdges_ApplesGrow_HeadOnBodyEndsGame()
		{
			SnakeEngine e = new SnakeEngine(25, 17);
			int over = 0;
			e.OnGameOver += (s, a) => over++;
			Set(e, "_head", new SnakeEngine.BodyPart(new P(5, 5), D.Right));
			// For each turn, 30 moves cross the 25-wide or 17-high grid, so the head wraps. Left
			// while going Right, Down while going Up, and Up while going Down are ignored.
			foreach (var (turn, dx, dy) in new[] { (D.Left, 1, 0), (D.Up, 0, -1), (D.Down, 0, -1), (D.Left, -1, 0), (D.Down, 0, 1), (D.Up, 0, 1) })
				for (int i = 0; i < 30; i++)
				{
					P p = e.Head.Position;
					// The apple is kept 8 cells below the head so it is never eaten here.
					Set(e, "_applePosition", new P(p.X, p.Y + 8));
					e.Update(i == 0 ? turn : D.None);
					// Adding 25 or 17 before the modulo keeps the expected value non-negative when
					// the head wraps from 0.
					Assert.Equal(new P((p.X + dx + 25) % 25, (p.Y + dy + 17) % 17), e.Head.Position);
				}
			Set(e, "_head", new SnakeEngine.BodyPart(new P(5, 5), D.Right));
			for (int i = 1; i <= 4; i++)
			{
				// Each update eats the apple on the head, so the eaten count and the body length
				// both rise by one.
				Set(e, "_applePosition", e.Head.Position);
				e.Update(D.None);
				Assert.Equal((i, i), (e.EatenApples, e.Body.Count));
			}
			// The head starts at (5,5) going right; after four moves the body fills the four cells
			// behind it.
			Assert.Equal(new[] { new P(8, 5), new P(7, 5), new P(6, 5), new P(5, 5) }, e.Body.ConvertAll(b => b.Position));
			Set(e, "_applePosition", new P(20, 15));
			// Down, Left and Up turn the head back toward the body without yet reaching it.
			foreach (D d in new[] { D.Down, D.Left, D.Up }) e.Update(d);
			Assert.Equal(0, over);
			e.Update(D.None);
			// The next plain move lands on the body and fires OnGameOver exactly once.
			Assert.Equal(1, over);
		}
	}
}
