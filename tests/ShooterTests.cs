/*
 * Drives the shooter's ScnGame inside a real 384×576 window without running the game loop. Tests
 * call Update, Render and OnKeyPressed directly, then read or set the scene's private fields by
 * reflection. The render test captures the window through native CSFML calls inside the Rendered
 * event and samples single pixels. xUnit builds a fresh game for each test, and Dispose exits it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using C4 = SFML.Color4;
using shooter;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.WindowAndInput;
using Xunit;
using V = Smart2DGameFramework.Vector2;
using GameWindow = Smart2DGameFramework.WindowAndInput.Window;

namespace Smart2DGameFramework.Tests
{
    public class ShooterTests : IDisposable
    {
        /// <summary>
        /// Native CSFML calls; the image returned by capture is released with sfImage_destroy once
        /// sampling is done.
        /// </summary>
        [DllImport("csfml-graphics")] static extern IntPtr sfRenderWindow_capture(IntPtr window);
        [DllImport("csfml-graphics")] static extern C4 sfImage_getPixel(IntPtr image, uint x, uint y);
        [DllImport("csfml-graphics")] static extern void sfImage_destroy(IntPtr image);

        readonly GameHandler _game;
        readonly ScnGame _scene;

        // as Program.Main joins them
        public ShooterTests()
        {
            // 384×576 is 12 columns by 18 rows of 32-pixel cells, which matches the room and ship
            // positions used below.
            _game = new GameHandler(new GameWindow(new VideoMode(new V(384, 576)), "klocki"));
            // Black plus 32 per channel gives the background that the render test expects,
            // (32,32,32).
            _game.ClearColor = Color.Black + new Color(32, 32, 32);
            _game.CurrentScene = _scene = new ScnGame(_game);
        }

        public void Dispose() { _game.Exit(); }

        /// <summary>
        /// Looks up a private instance field by name; a renamed field makes F return null and the
        /// test throws.
        /// </summary>
        FieldInfo F(string name) { return typeof(ScnGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance); }
        T Get<T>(string name) { return (T)F(name).GetValue(_scene); }
        void Set(string name, object value) { F(name).SetValue(_scene, value); }
        bool[,] Room { get { return Get<bool[,]>("_room"); } }
        /// <summary>
        /// Calls the scene's handler directly, so no window event is needed.
        /// </summary>
        void Key(Keyboard.Key k) { _scene.OnKeyPressed(new KeyEventArgs(k)); }
        void Updates(int n) { for (int i = 0; i < n; i++) _game.Update(); }

        [Fact]
        public void Start_ShowsTenLivesAndStarsThatFallAndWrap()
        {
            Assert.Equal(new[] { 384u, 576u }, new[] { _game.Window.Width, _game.Window.Height });
            Assert.Equal(10, Get<int>("_lives"));
            Assert.Equal(0, Get<int>("_destroyed"));
            Vertex[] stars = Get<Vertex[]>("_stars");
            Assert.Equal(2000, stars.Length);
            // One update moves the star at y=100 down to 101, and the star at 577 is past the
            // 576-pixel height, so it wraps to 0.
            stars[0].Position = new V(10, 100);
            stars[1].Position = new V(20, 577);
            _game.Update();
            Assert.Equal(101f, stars[0].Position.Y);
            Assert.Equal(0f, stars[1].Position.Y);
        }

        [Fact]
        public void Render_DrawsStarsShadedBlocksShipAndText()
        {
            Vertex[] stars = Get<Vertex[]>("_stars");
            // Every star is put on one point, so pixel (200,300) is white whatever the random
            // layout was.
            for (int i = 0; i < stars.Length; i++) stars[i].Position = new V(200.5f, 300.5f);
            // Column 0, row 5 covers pixels x 0–31, y 160–191: gray at the edge (0,170), lighter
            // at (16,176), black shadow just below and right at (33,193).
            Room[0, 5] = true;
            var px = new Dictionary<string, C4>();
            bool text = false;
            _game.Rendered += (s, e) =>
            {
                IntPtr img = sfRenderWindow_capture(_game.Window.BaseWindow.Handle);
                px["star"] = sfImage_getPixel(img, 200, 300);
                px["back"] = sfImage_getPixel(img, 100, 400);
                px["blockEdge"] = sfImage_getPixel(img, 0, 170);
                px["blockMiddle"] = sfImage_getPixel(img, 16, 176);
                px["shadow"] = sfImage_getPixel(img, 33, 193);
                // The ship starts in column 6 on the bottom row: x = 6×32+16 = 208, y from 544 =
                // 17×32.
                px["ship"] = sfImage_getPixel(img, 6 * 32 + 16, 544 + 20);
                px["outline"] = sfImage_getPixel(img, 6 * 32 + 16, 544 + 29);
                // Any strongly green pixel in the top-left 60×30 area counts as the score text.
                for (uint x = 0; x < 60; x++) for (uint y = 0; y < 30; y++) text |= sfImage_getPixel(img, x, y).G > 200;
                sfImage_destroy(img);
            };
            _game.Render();
            Assert.Equal(new C4(255, 255, 255, 255), px["star"]);
            Assert.Equal(new C4(32, 32, 32, 255), px["back"]);
            Assert.Equal(new C4(128, 128, 128, 255), px["blockEdge"]);
            Assert.True(px["blockMiddle"].R > 128, "lighter inside");
            Assert.Equal(new C4(0, 0, 0, 255), px["shadow"]);
            Assert.Equal(new C4(128, 128, 128, 255), px["ship"]);
            Assert.Equal(new C4(64, 64, 64, 255), px["outline"]);
            Assert.True(text, "\"10     0\" at the top left");
        }

        [Fact]
        public void Keys_MoveTheShipAcrossTwelveColumnsAndWrap()
        {
            // A and Left each move one column left: 6 → 4. Five more go 4 → −1, which wraps to 11;
            // D wraps 11 to 0.
            Key(Keyboard.Key.A);
            Key(Keyboard.Key.Left);
            Assert.Equal(4, Get<int>("_playerPos"));
            for (int i = 0; i < 5; i++) Key(Keyboard.Key.Left);
            Assert.Equal(11, Get<int>("_playerPos"));
            Key(Keyboard.Key.D);
            Assert.Equal(0, Get<int>("_playerPos"));
            Key(Keyboard.Key.Right);
            Assert.Equal(1, Get<int>("_playerPos"));
        }

        [Fact]
        public void Space_FiresOneBulletPerStepThatRisesAndDestroysABlock()
        {
            Room[6, 14] = true;
            // Bullets move on every fifth update. After five updates, two Spaces in the same step
            // make only one bullet, at the ship's cell (6,17).
            Updates(5);
            Key(Keyboard.Key.Space);
            Key(Keyboard.Key.Space);
            var bullets = Get<List<V>>("_bullets");
            Assert.Equal(new[] { new V(6, 17) }, bullets);
            // The next move happens at update 10, so four updates leave row 17 and the fifth takes
            // it to 16.
            Updates(4);
            Assert.Equal(17f, bullets[0].Y);
            Updates(1);
            Assert.Equal(16f, bullets[0].Y);
            // Moves at updates 15 and 20 bring the bullet to row 14, where it removes the block
            // and the bullet.
            Updates(10);
            Assert.False(Room[6, 14]);
            Assert.Empty(bullets);
            Assert.Equal(1, Get<int>("_destroyed"));
            // a block that falls into the cell its bullet has just reached is hit too
            Updates(35);
            bullets.Add(new V(2, 10));
            Room[2, 8] = true;
            Updates(5);
            Assert.False(Room[2, 9]);
            Assert.Empty(bullets);
            Assert.Equal(2, Get<int>("_destroyed"));
        }

        [Fact]
        public void Blocks_FallEverySixtyUpdatesSpawnAndCostALifeAtTheBottom()
        {
            Room[3, 5] = Room[4, 17] = true;
            // The first fall is at update 60, not 59. The row-17 block falls out of the room,
            // costing a life (10 → 9).
            Set("_destroyed", 150); // past 140 destroyed every empty top cell gets a block
            Updates(59);
            Assert.True(Room[3, 5]);
            _game.Update();
            Assert.False(Room[3, 5]);
            Assert.True(Room[3, 6]);
            Assert.False(Room[4, 17]);
            Assert.Equal(9, Get<int>("_lives"));
            for (int i = 0; i < 12; i++) Assert.True(Room[i, 0]);
        }

        [Fact]
        public void NoLives_StopsPlaySpinsTheTextInTheMiddleThenAnyKeyRestarts()
        {
            // With no lives, update 60 sets _over; blocks then stay frozen (Room[2,3] is
            // unchanged) and arrow keys leave the ship in column 6.
            Set("_lives", 0);
            Room[2, 3] = true;
            Updates(60);
            Assert.True(Get<bool>("_over"));
            Assert.True(Room[2, 3]);
            Key(Keyboard.Key.Left);
            Assert.Equal(6, Get<int>("_playerPos"));
            Text over = Get<Text>("_overText");
            // Each Render turns the text by 2 degrees and grows its scale; a key pressed before it
            // reaches full size does not restart.
            _game.Render();
            Assert.Equal(2f, over.Rotation);
            Assert.True(over.Scale.X > 0.05f);
            Key(Keyboard.Key.X); // not yet full size: no restart
            Assert.True(Get<bool>("_over"));
            // Starting just under 1, the following renders reach a scale of exactly 1, which sets
            // _overEnd. The text centre must stay within 20 pixels of (192,260) while it spins.
            over.Scale = new V(0.9995f, 0.9995f);
            for (int i = 0; i < 45; i++)
            {
                _game.Render();
                V c = over.BoundingCircle.Center;
                Assert.True(Math.Abs(c.X - 192) < 20 && Math.Abs(c.Y - 260) < 20, "spins about the middle, at " + c.X + "," + c.Y);
            }
            Assert.Equal(1f, over.Scale.X);
            Assert.True(Get<bool>("_overEnd"));
            // Once _overEnd is set, any key restarts: lives return to 10 and the room is cleared.
            Key(Keyboard.Key.X);
            Assert.False(Get<bool>("_over"));
            Assert.Equal(10, Get<int>("_lives"));
            Assert.False(Room[2, 3]);
        }
    }
}
