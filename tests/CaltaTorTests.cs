/*
 * Tests the CaltaTor rubbish-catching game. A nested Play helper builds the GameHandler, window,
 * three textures and ScnGame in the game's folder, and reaches the scene's private fields by
 * reflection. Tests place pieces straight into the scene's _rubbish manager, run Update then
 * Render per step, and check catching, misses, the points text, the spawn alarm's interval and the
 * batch's vertices. One test instead runs Program.Main on the test thread, while a background
 * thread hooks the real loop to check the window and then exit it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaltaTor;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Batching;
using Smart2DGameFramework.Logic;
using Smart2DGameFramework.WindowAndInput;
using Xunit;
using Kind = CaltaTor.ObjRubbish.Type;

namespace Smart2DGameFramework.Tests
{
    public class CaltaTorTests
    {
        /// <summary>
        /// Includes Static so that Get can read Program's static fields with a null target.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// "../../CaltaTor" is resolved against the assembly's file URI, and LocalPath turns the
        /// result into a folder path.
        /// </summary>
        static readonly string Folder = new Uri(new Uri(typeof(CaltaTorTests).Assembly.CodeBase), "../../CaltaTor").LocalPath;
        /// <summary>
        /// Reads a field declared on t, which can be a base type or a static holder.
        /// </summary>
        static object Get(Type t, object o, string f) => t.GetField(f, Any).GetValue(o);
        static object Get(object o, string f) => Get(o.GetType(), o, f);

        // The game as Program.Main builds it, with its scene, in the game's folder.
        sealed class Play : IDisposable
        {
            readonly string _dir = Environment.CurrentDirectory;
            public readonly GameHandler Game;
            public readonly ScnGame Scene;
            public Play()
            {
                Environment.CurrentDirectory = Folder;
                Game = new GameHandler(new WindowAndInput.Window(new VideoMode(new Vector2(800, 600)), "Kacz De Rabbisz"));
                // The texture paths are relative, which is why the current directory is set first.
                foreach (string n in new[] { "back", "bin", "rubbish" }) Game.Content.Textures.Add(n, new Texture("data\\" + n + ".png"));
                Game.CurrentScene = Scene = new ScnGame(Game);
            }
            /// <summary>
            /// Copied to a list, so later steps don't change what a test has already read; the
            /// order is the manager's order.
            /// </summary>
            public List<ObjRubbish> Pieces => ((IEnumerable<ObjRubbish>)Get(Scene, "_rubbish")).ToList();
            public string Shown => ((Text)Get(Scene, "_pointsText")).DisplayedString;
            public Alarm Spawn => (Alarm)Get(Scene, "_newRubbishAlarm");
            public void Set(string f, int v) => typeof(ScnGame).GetField(f, Any).SetValue(Scene, v);
            /// <summary>
            /// Only x matters to the bin, which is drawn at that x and y 550.
            /// </summary>
            public void Mouse(float x) => Scene.OnMouseMoved(new MouseMoveEventArgs(new Vector2(x, 40)));
            /// <summary>
            /// Adds a piece directly to the manager with the same downward velocity of 0.5 that
            /// spawned pieces start with, bypassing the spawn alarm.
            /// </summary>
            public ObjRubbish Drop(Kind k, float x, float y, float spin = 0.5f)
            {
                ObjRubbish r = new ObjRubbish(Game, Scene, new Vector2(0, 0.5f), k, new Vector2(x, y), spin);
                ((ComponentManager<ObjRubbish>)Get(Scene, "_rubbish")).Add(r);
                return r;
            }
            /// <summary>
            /// Every step updates and then renders, the same order the batch test relies on when it
            /// reads vertices after one step.
            /// </summary>
            public void Steps(int n) { for (int i = 0; i < n; i++) { Game.Update(); Game.Render(); } }
            public void Dispose() { Game.Exit(); Environment.CurrentDirectory = _dir; }
        }

        [Fact]
        public void StartShowsWindowBinAndTexts()
        {
            string dir = Environment.CurrentDirectory;
            int found = -1;
            Type main = typeof(ScnGame).Assembly.GetType("CaltaTor.Program");
            GameHandler game = null;
            new Thread(() =>
            {
                while ((game = (GameHandler)Get(main, null, "_game")) == null) Thread.Sleep(1);
                int n = 0;
                game.Updated += (s, e) =>
                {
                    // Acts only on the 130th update, once the window has been shown for a while.
                    if (++n != 130) return;
                    // xdotool exits with 0 only if a window with exactly this title exists; found
                    // stays -1 if the handler never ran.
                    var x = Process.Start("xdotool", "search --name \"^Kacz De Rabbisz$\"");
                    x.WaitForExit();
                    found = x.ExitCode;
                    // Exit ends Main's loop, so the blocking Invoke below returns.
                    game.Exit();
                };
            }) { IsBackground = true }.Start();
            Environment.CurrentDirectory = Folder;
            // Main blocks this thread until the game exits; finally restores the directory even if
            // Main throws.
            try { main.GetMethod("Main", Any).Invoke(null, null); }
            finally { Environment.CurrentDirectory = dir; }
            Assert.Equal(0, found); // the window's title
            Assert.Equal(new[] { 800u, 600u }, new[] { game.Window.Width, game.Window.Height });
            Text points = (Text)Get(game.CurrentScene, "_pointsText"), perf = (Text)Get(main, null, "_performance");
            Assert.Equal("Punkty: 10\nSzanse: 25", points.DisplayedString);
            // Both rates must be non-zero after 130 real loop turns.
            Assert.Matches(@"^FPS: [1-9]\d* UPS: [1-9]\d*$", perf.DisplayedString);
            Assert.Equal(new[] { Color.LightOrange, Color.Black }, new[] { points.Color, perf.Color });
            // The bin's bottom edge lies in the last 40 pixels of the 600-high window.
            Assert.InRange(((Sprite)Get(game.CurrentScene, "_bin")).AABB.Bottom, 560, 600);
        }

        [Fact]
        public void BinFollowsMouseAndPiecesSpawnAndFallSpinning()
        {
            using (var p = new Play())
            {
                p.Mouse(321);
                Assert.Equal(new Vector2(321, 550), ((Sprite)Get(p.Scene, "_bin")).Position);
                // No piece exists before the 120th step.
                p.Steps(119);
                Assert.Empty(p.Pieces);
                p.Steps(1);
                int n = p.Pieces.Count;
                var r = p.Pieces[0];
                Assert.InRange(n, 1, 2);
                Assert.True(r.Position.X < 800 && r.Position.Y > 10 && r.Position.Y < 120 && r.Velocity.Equals(new Vector2(0, 0.5f)));
                float y = r.Position.Y, turn = r.Rotation;
                p.Steps(10);
                // Ten steps at 0.5 per step move the piece down 5.
                Assert.Equal(y + 5, r.Position.Y, 3);
                Assert.NotEqual(turn, r.Rotation);
                // At 31 points, the next spawned piece falls at 1.5 instead of 0.5, while the
                // alarm still fires within 120 steps.
                p.Set("_points", 31);
                p.Steps(120);
                Assert.InRange(p.Pieces.Count, n + 1, n + 2);
                Assert.Equal(1.5f, p.Pieces.Last().Velocity.Y, 3);
            }
        }

        [Fact]
        public void PieceAbove500TouchingBinIsCaught()
        {
            using (var p = new Play())
            {
                p.Mouse(400);
                // These two pieces lie above y 500 and touch the bin at x 400, so both are caught
                // in the same step.
                p.Drop(Kind.Plastic, 400, 495);
                p.Drop(Kind.Glass, 440, 490); // two caught in one pass over the pieces
                // One piece is below 500 and one is off to the side; neither is caught, and both
                // stay in their order.
                ObjRubbish low = p.Drop(Kind.Paper, 400, 520), aside = p.Drop(Kind.Metal, 600, 495);
                p.Steps(1);
                Assert.Equal(new[] { low, aside }, p.Pieces);
                // Each catch adds one point and takes one step off the spawn interval: 120 becomes
                // 118.
                Assert.Equal("Punkty: 12\nSzanse: 25", p.Shown);
                Assert.Equal(118, p.Spawn.Interval);
                p.Spawn.Interval = 16;
                p.Drop(Kind.Metal, 380, 495);
                p.Drop(Kind.Paper, 420, 495);
                p.Steps(1);
                // Two catches starting from 16 leave the interval at 15, not 14, while points
                // still rise by 2.
                Assert.Equal(15, p.Spawn.Interval);
                Assert.Equal("Punkty: 14\nSzanse: 25", p.Shown);
            }
        }

        [Fact]
        public void MissedPieceCostsAChanceAndFiftiesGiveFiveOnce()
        {
            using (var p = new Play())
            {
                // Pieces at 699.8 cross the miss line within ten steps and cost a chance each: 25
                // becomes 23. The piece at 650 only reaches 655 and stays.
                p.Drop(Kind.Metal, 300, 699.8f);
                p.Drop(Kind.Metal, 500, 699.8f);
                ObjRubbish high = p.Drop(Kind.Glass, 400, 650);
                p.Steps(10);
                Assert.Equal(new[] { high }, p.Pieces);
                Assert.Equal("Punkty: 10\nSzanse: 23", p.Shown);
                p.Set("_points", 49);
                p.Mouse(200);
                p.Drop(Kind.Paper, 200, 495);
                p.Steps(30);
                // The catch brings points to exactly 50, which adds 5 chances (23 to 28). These
                // are added only once, even though the points stay at 50 for the remaining steps.
                Assert.Equal("Punkty: 50\nSzanse: 28", p.Shown);
            }
        }

        [Fact]
        public void PlayGoesOnAtZeroChances()
        {
            // Below zero a modal MessageBox opens: that step is left to playtesting.
            using (var p = new Play())
            {
                p.Set("_lives", 1);
                p.Drop(Kind.Plastic, 300, 699.8f);
                p.Steps(40);
                // A miss with one chance left reaches 0 and the game keeps running.
                Assert.Equal("Punkty: 10\nSzanse: 0", p.Shown);
                Assert.True(p.Game.Window.BaseWindow.IsOpened());
            }
        }

        [Fact]
        public void BatchDrawsEachPieceOverItsCatchBoxWithItsKindsPicture()
        {
            using (var p = new Play())
            {
                // Kinds 0 to 3, spaced 170 apart, with spins of 20, 55, 90 and 125.
                for (int i = 0; i < 4; i++) p.Drop((Kind)i, 150 + 170 * i, 300, 35 * i + 20);
                p.Steps(1);
                // _ready is a private field declared on Batch, so it is read through that type.
                Vertex[] v = (Vertex[])Get(typeof(Batch), Get(p.Scene, "_rubbishBatch"), "_ready");
                for (int i = 0; i < 4; i++)
                {
                    Rectangle box = p.Pieces[i].AABB, t = p.Pieces[i].Sprite.TextureRectangle;
                    // Each piece takes four vertices, in the manager's order.
                    var q = v.Skip(4 * i).Take(4).Select(x => x.Position).ToArray();
                    // The quad's bounds must match the piece's AABB on all four sides, to two
                    // decimals.
                    Assert.Equal(0, Math.Abs(q.Min(a => a.X) - box.Left) + Math.Abs(q.Min(a => a.Y) - box.Top) + Math.Abs(q.Max(a => a.X) - box.Right) + Math.Abs(q.Max(a => a.Y) - box.Bottom), 2);
                    // The first and third vertices carry the top-left and bottom-right corners of
                    // the texture rectangle for the piece's kind.
                    Assert.Equal(new[] { t.Position, new Vector2(t.Right, t.Bottom) }, new[] { v[4 * i].TexCoords, v[4 * i + 2].TexCoords });
                }
            }
        }
    }
}
