/*
 * End-to-end tests of the BrideVia spray-painting scene in a real 800x600 window. Key presses go
 * either straight to the scene's handler or through real X input sent by xdotool. Play builds the
 * game and scene, renders one frame, reads the scene's private fields by reflection and exits the
 * game on Dispose. Each test checks the canvas by saving its texture as a PNG, reading it back
 * through CSFML as RGBA bytes and counting pixels of (10, 20, 30) and its multiples with Dots. The
 * tests need an X display with xdotool and timeout, and OnWindow finds the game by its exact
 * Title.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using BrideVia;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.WindowAndInput;
using Xunit;
using K = Smart2DGameFramework.WindowAndInput.Keyboard.Key;

namespace Smart2DGameFramework.Tests
{
    public class BrideViaTests
    {
        const string Title = "Pomaluj se szprejem", G = "csfml-graphics";
        [DllImport(G)] static extern IntPtr sfImage_createFromFile(string path);
        [DllImport(G)] static extern ulong sfImage_getSize(IntPtr image);
        [DllImport(G)] static extern IntPtr sfImage_getPixelsPtr(IntPtr image);

        /// <summary>
        /// This reads a private instance field by name. If the scene renames the field, GetField
        /// returns null and the call throws NullReferenceException, so the test fails instead of
        /// reading a wrong value.
        /// </summary>
        static object Get(object o, string f) => o.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        static void XDoTool(string args)
        {
            // timeout kills xdotool after 30 s, so a search that never matches cannot hang the
            // run. The exit code is not checked, so a failed command shows up only in later
            // asserts. The 150 ms pause gives sent input time to reach the game.
            Process.Start(new ProcessStartInfo("timeout", "30 xdotool " + args) { UseShellExecute = false }).WaitForExit();
            Thread.Sleep(150);
        }
        /// <summary>
        /// The ^ and $ anchors match only a window titled exactly Title. --sync waits until that
        /// window exists, and %1 in args stands for the first match.
        /// </summary>
        static void OnWindow(string args) => XDoTool("search --sync --onlyvisible --name \"^" + Title + "$\" " + args);

        // The game as Program.Main builds it, with its scene, shown once.
        sealed class Play : IDisposable
        {
            public readonly GameHandler Game = new GameHandler(new WindowAndInput.Window(new VideoMode(new Vector2(800, 600)), Title));
            public readonly ScnGame Scene;
            public Play() { Game.CurrentScene = Scene = new ScnGame(Game); Game.Render(); }
            public Surface Canvas => (Surface)Get(Scene, "_drawingSurface");
            public Sprite Swatch => (Sprite)Get(Scene, "_selectedColorSprite");
            public string Hint => ((Text)Get(Scene, "_infoColorText")).DisplayedString;
            public int Count => (int)Get(Scene, "_sprayChance");
            /// <summary>
            /// This calls the scene's handler directly, with no window event, and returns the spray
            /// count afterwards, so one array initializer can record a value per press.
            /// </summary>
            public int Key(K k, int times = 1) { for (int i = 0; i < times; i++) Scene.OnKeyPressed(new KeyEventArgs(k)); return Count; }
            /// <summary>
            /// Each (10, 20, 30) pixel counts as one in Dots, so a filled canvas gives 784 × 480 =
            /// 376320.
            /// </summary>
            public void Fill() { Canvas.Clear(new Color(10, 20, 30)); Canvas.Display(); }
            public void Until(Func<bool> done)
            {
                // Polls for about two seconds (40 × 50 ms), dispatching window events on each pass
                // so keystrokes sent by xdotool reach the game.
                for (int i = 0; i < 40 && !done(); i++) { Thread.Sleep(50); Game.DispatchEvents(); }
                Assert.True(done());
            }
            public void Dispose() => Game.Exit();
        }

        // A PNG read back as 784x480 RGBA bytes; Saved saves the canvas as the S key does.
        static byte[] Read(string path)
        {
            // A PNG file's bytes 1 to 3 spell PNG, right after its first signature byte.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 1, 3));
            IntPtr image = sfImage_createFromFile(path);
            // sfImage_getSize returns an sfVector2u {784, 480} by value. Read as one little-endian
            // ulong, the width is the low half and the height the high half.
            Assert.Equal(480UL << 32 | 784UL, sfImage_getSize(image));
            byte[] px = new byte[784 * 480 * 4];
            Marshal.Copy(sfImage_getPixelsPtr(image), px, 0, px.Length);
            File.Delete(path);
            return px;
        }
        static byte[] Saved(Play p)
        {
            string path = Path.GetTempPath() + "bridevia-test.png";
            Assert.True(p.Canvas.Texture.ToImage().SaveToFile(path));
            return Read(path);
        }

        // Dots of (10, 20, 30) added up; each coloured pixel must lie within r of (x, y).
        static int Dots(byte[] px, int x = 0, int y = 0, int r = 0)
        {
            int dots = 0;
            for (int i = 0; i < px.Length; i += 4)
            {
                // n is the red channel divided by ten: (10, 20, 30) gives n = 1 and (20, 40, 60)
                // gives n = 2. The pixel index i / 4 gives x = index % 784 and y = index / 784.
                int n = px[i] / 10, dx = i / 4 % 784 - x, dy = i / 4 / 784 - y;
                if (px[i] + px[i + 1] + px[i + 2] == 0) continue;
                Assert.True(px[i] == n * 10 && px[i + 1] == n * 20 && px[i + 2] == n * 30);
                // This allows one pixel of slack: with r = 16 the squared distance may reach 17 ×
                // 17 = 289.
                Assert.True(dx * dx + dy * dy <= (r + 1) * (r + 1));
                dots += n;
            }
            return dots;
        }

        [Fact]
        public void StartShowsSwatchHintBlackCanvasAndHelp()
        {
            using (Play p = new Play())
            {
                Sprite c = (Sprite)Get(p.Scene, "_drawingSurfaceSprite"), s = p.Swatch;
                Assert.Equal("800 600 (8, 8)(64, 64) (8, 80)(784, 480)", p.Game.Window.Width + " " + p.Game.Window.Height
                    + " " + s.Position + s.Texture.Size + " " + c.Position + c.Texture.Size);
                Assert.Equal("Aby wybrać kolor wciśnij SPACJĘ", p.Hint);
                Assert.StartsWith("C - wyczyść | S - zapisz", ((Text)Get(p.Scene, "_infoText2")).DisplayedString);
                // A fresh canvas has no coloured pixel at all.
                Assert.Equal(0, Dots(Saved(p)));
            }
        }

        [Fact]
        public void HoldingLeftButtonOverCanvasSpraysSwatchColourWithinRadius()
        {
            using (Play p = new Play())
            {
                // With the swatch at (10, 20, 30), each sprayed pixel adds one to Dots.
                p.Swatch.Color = new Color(10, 20, 30);
                // The finally releases the held button even when an assert fails, so later tests
                // don't start with it pressed.
                try
                {
                    // Window y 40 lies above the canvas, which starts at y 80. The button stays
                    // held through the next move.
                    OnWindow("mousemove --window %1 400 40 mousedown 1");
                    p.Game.Update(); // above the canvas: nothing
                    Assert.Equal(0, Dots(Saved(p)));
                    OnWindow("mousemove --window %1 400 300");
                    p.Game.Update();
                }
                finally { XDoTool("mouseup 1"); }
                // 32 equals the starting spray count that the console test asserts. The point is
                // (400 − 8, 300 − 80).
                Assert.Equal(32, Dots(Saved(p), 392, 220, 16)); // canvas point of window (400, 300)
            }
        }

        [Fact]
        public void KeysChangeRadiusAndCountNeverBelowOne()
        {
            using (Play p = new Play())
            {
                p.Key(K.W);
                p.Key(K.Q, 2);
                Assert.Equal(15f, Get(p.Scene, "_spraySize"));
                // Array elements are evaluated left to right. R lifts 32 to 37, and seven E
                // presses take it through 32, 27, 22, 17, 12, 7 to 2. The next E stops at 1
                // instead of −3, and R gives 6.
                Assert.Equal(new[] { 37, 2, 1, 6 }, new[] { p.Key(K.R), p.Key(K.E, 7), p.Key(K.E), p.Key(K.R) });
            }
        }

        [Fact]
        public void CClearsCanvasToBlack()
        {
            using (Play p = new Play())
            {
                p.Fill();
                p.Key(K.C);
                // The effect of C is checked only after one Update.
                p.Game.Update();
                Assert.Equal(0, Dots(Saved(p)));
            }
        }

        [Fact]
        public void SSavesCanvasAsPngToFileChosenInDialog()
        {
            string path = Path.GetTempPath() + "bridevia-saved.png";
            // Deleting the file first keeps one left from an earlier run from passing the test.
            File.Delete(path);
            using (Play p = new Play())
            {
                p.Fill();
                // The dialog is answered from another thread, started before p.Key(K.S), because
                // that call does not return while the dialog is open. The final Escape exists to
                // end such a wait.
                new Thread(() =>
                {
                    XDoTool("search --sync --onlyvisible --name \"^Save As$\" windowfocus %1 sleep 0.5");
                    XDoTool("type --delay 20 " + path);
                    XDoTool("key Return");
                    Thread.Sleep(5000); // a dialog still open by now failed to take the name: fail, don't hang
                    XDoTool("search --onlyvisible --name \"^Save As$\" key --window %1 Escape");
                }) { IsBackground = true }.Start();
                p.Key(K.S);
                // A radius of 500 around the canvas centre covers its farthest corner, about 460
                // away, so every pixel must carry the fill.
                Assert.Equal(784 * 480, Dots(Read(path), 392, 240, 500));
            }
        }

        [Fact]
        public void SpacePicksScreenColourUnderMouseEveryTenthOfGameSpeed()
        {
            using (Play p = new Play())
            {
                p.Swatch.Color = new Color(200, 100, 50);
                p.Game.Render();
                OnWindow("mousemove --window %1 40 40"); // over the swatch on the screen
                // The swatch changes without a render, so the screen still shows (200, 100, 50). A
                // later (200, 100, 50) in the swatch can therefore only come from the screen.
                p.Swatch.Color = new Color(1, 2, 3);
                p.Key(K.Space);
                Assert.StartsWith("Możesz wybierać kolor spoza okna", p.Hint);
                // The colour is taken on Update number GameSpeed / 10. With a GameSpeed of 60,
                // these 5 updates leave the swatch at (1, 2, 3) and the 6th samples the screen.
                for (int i = 1; i < p.Game.GameSpeed / 10; i++) p.Game.Update();
                Assert.Equal("(1, 2, 3, 255)", p.Swatch.Color.ToString());
                p.Game.Update();
                Assert.Equal("(200, 100, 50, 255)", p.Swatch.Color.ToString());
                p.Key(K.Space);
                Assert.Equal("Aby wybrać kolor wciśnij spację", p.Hint);
            }
        }

        [Fact]
        public void F1ConsoleTakesTypedKeysUntilHide()
        {
            using (Play p = new Play())
            {
                p.Fill();
                OnWindow("windowfocus --sync %1 key F1");
                p.Until(() => p.Game.Console.Visible);
                // These keys are typed while the console shows. Had they reached the scene, c
                // would clear the canvas and e would lower the count, and the asserts below rule
                // both out.
                XDoTool("type ceq");
                p.Until(() => p.Game.Console.Input == "ceq");
                p.Game.Update();
                Assert.Equal(32, p.Count);
                Assert.Equal(784 * 480, Dots(Saved(p), 392, 240, 500)); // not cleared
                // Erases ceq, then enters hide, which closes the console.
                XDoTool("key BackSpace BackSpace BackSpace h i d e Return");
                p.Until(() => !p.Game.Console.Visible);
            }
        }
    }
}
