/*
 * Tests framework parts directly. A Recorder logs each call it gets into a shared list, which
 * shows how GameScene passes updates, renders and input to its components, and a Swapper shows
 * what happens when components change during an update. Other tests send real window events
 * through xdotool, time the Run loop and its exits, and check rectangle and scene-entity movement,
 * frame animation, collision edges and direction math. The assembly attribute turns off parallel
 * test runs, so tests in all these files run one at a time while they change the current directory
 * and open windows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Logic;
using Smart2DGameFramework.Physics;
using Smart2DGameFramework.ScenesAndObjects;
using Smart2DGameFramework.Window;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Smart2DGameFramework.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Writes down every call it gets, with its name.
        /// </summary>
        class Recorder : GameObject
        {
            /// <summary>
            /// Shared by all the recorders in a test, so the order of calls across components
            /// shows.
            /// </summary>
            public readonly List<string> Log;
            readonly string _name;
            public Recorder(GameHandler game, string name, List<string> log) : base(game) { _name = name; Log = log; }
            public override void Update() { Log.Add(_name + " update"); }
            public override void Render() { Log.Add(_name + " render"); }
            public override void KeyPressed(object s, KeyEventArgs e) { Log.Add(_name + " key " + e.Code); }
            public override void KeyReleased(object s, KeyEventArgs e) { Log.Add(_name + " up " + e.Code); }
            public override void MouseButtonPressed(object s, MouseButtonEventArgs e) { Log.Add(_name + " press " + e.Button + " " + e.Position); }
            public override void MouseMoved(object s, MouseMoveEventArgs e) { Log.Add(_name + " move"); }
        }

        /// <summary>
        /// On its update, takes itself out of the scene and puts another component in.
        /// </summary>
        class Swapper : GameObject
        {
            readonly ScenesAndObjects.GameScene _scene;
            readonly GameComponent _next;
            public Swapper(GameHandler game, ScenesAndObjects.GameScene scene, GameComponent next) : base(game) { _scene = scene; _next = next; }
            /// <summary>
            /// It removes itself and adds its replacement during the scene's update. The
            /// replacement is first updated on the scene's next update.
            /// </summary>
            public override void Update() { _scene.DeleteGameComponent(this); _scene.AddGameComponent(_next); }
        }

        class Scene : ScenesAndObjects.GameScene
        {
            public Scene(GameHandler game) : base(game) { }
        }

        static void XDoTool(string args)
        {
            // Waits for each xdotool call to finish, so the calls act in order.
            Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void SceneHandsCallsToActiveComponentsInOrder()
        {
            GameHandler game = new GameHandler(new RenderWindow("scene", 200, 100));
            List<string> log = new List<string>();
            Scene scene = new Scene(game);
            Recorder a = new Recorder(game, "a", log), b = new Recorder(game, "b", log), c = new Recorder(game, "c", log);
            scene.AddGameComponent(a);
            scene.AddGameComponent(b);
            scene.AddGameComponent(c);
            // An inactive component gets no update, render, key or mouse call.
            b.Active = false;
            scene.Update();
            scene.Render();
            scene.KeyPressed(this, new KeyEventArgs(KeyCode.q));
            scene.DeleteGameComponent(a);
            // Deleting a component that is already gone has no effect and raises no error.
            scene.DeleteGameComponent(a);
            scene.MouseMoved(this, new MouseMoveEventArgs(Vector2.One));
            Assert.Equal(new[] { "a update", "c update", "a render", "c render", "a key q", "c key q", "c move" }, log);
            log.Clear();
            scene.AddGameComponent(new Swapper(game, scene, new Recorder(game, "d", log)));
            scene.Update();
            scene.Update();
            // In the first update the swapper replaces itself and d isn't reached; in the second,
            // c and d are both updated.
            Assert.Equal(new[] { "c update", "c update", "d update" }, log);

            // CurrentView gives a copy: changing it leaves the scene's view centred at 100, the
            // middle of the 200-wide window, until the copy is assigned back.
            View view = scene.CurrentView;
            view.Center = new Vector2(10, 20);
            Assert.Equal(100, scene.CurrentView.Center.X);
            scene.CurrentView = view;
            Assert.Equal(20, scene.CurrentView.Center.Y);
            game.Exit();
        }

        [Fact]
        public void WindowEventsReachTheSceneInSmart2DForm()
        {
            GameHandler game = new GameHandler(new RenderWindow("events-test", 200, 100));
            List<string> log = new List<string>();
            Scene scene = new Scene(game);
            scene.AddGameComponent(new Recorder(game, "r", log));
            game.CurrentScene = scene;
            // Rendered once before xdotool looks for the window by its title.
            game.Render();
            XDoTool("search --name events-test windowfocus --sync");
            // Button 3 arrives as Right, and the position is taken inside the window.
            XDoTool("search --name events-test mousemove --window %1 30 40 click 3");
            XDoTool("key Return a");
            // Gives the events time to queue before DispatchEvents hands them to the scene.
            Thread.Sleep(300);
            game.DispatchEvents();
            // Move and render entries are dropped because their number varies.
            log.RemoveAll(s => s.EndsWith("move") || s.EndsWith("render"));
            Assert.Equal(new[] { "r press Right (30, 40)", "r key Return", "r up Return", "r key a", "r up a" }, log);
            game.Exit();
        }

        [Fact]
        public void RunTurnsTheLoopUntilExitAndUntilTheWindowCloses()
        {
            GameHandler game = new GameHandler(new RenderWindow("run", 100, 100));
            int updates = 0, renders = 0;
            game.GameSpeed = 100;
            // At 100 updates per second, 150 updates take about 1.5 s.
            game.Updated += (s, e) => { if (++updates == 150) game.Exit(); };
            game.Rendered += (s, e) => renders++;
            Stopwatch clock = Stopwatch.StartNew();
            game.Run();
            Assert.Equal(150, updates);
            Assert.InRange(clock.ElapsedMilliseconds, 1300, 3000);
            Assert.InRange(game.Ups, 90, 110);
            // Renders can fall below the update count because frames can be skipped.
            Assert.InRange(renders, 20, 150);
            // The window is closed once Run returns.
            Assert.False(game.Window.BaseWindow.IsOpened());

            GameHandler closing = new GameHandler(new RenderWindow("closing-test", 100, 100));
            int turns = 0;
            // Closing the window ends Run after the update that closed it.
            closing.Updated += (s, e) => { if (++turns == 5) closing.Window.BaseWindow.Close(); };
            closing.Run();
            Assert.Equal(5, turns);
        }

        [Fact]
        public void RectangularObjectsMoveByTheirAxisSpeeds()
        {
            // Axis speeds 2 and -1 move the 4×4 box from (10,10) to (12,9), and its Mask moves
            // with it.
            MovableRectangularGameObject o = new MovableRectangularGameObject(null, new Rectangle(10, 10, 4, 4), 2, -1);
            o.Update();
            Assert.Equal(new Vector2(12, 9), o.Position);
            Assert.Equal(new Vector2(12, 9), o.Mask.Position);
            o.Speed = 5;
            // Direction 90 points up, so a speed of 5 takes y from 9 to 4 and leaves x at 12.
            o.Direction = 90;
            Assert.Equal(5, o.Speed, 3);
            Assert.Equal(90, o.Direction, 3);
            o.Update();
            Assert.Equal(12, o.Position.X, 3);
            Assert.Equal(4, o.Position.Y, 3);
        }

        [Fact]
        public void GraphicalSceneEnityMovesAndAnimates()
        {
            // A 128×32 texture holds four 32-wide frames, of which FramesCount uses three.
            Sprite sprite = new Sprite(new Texture(new Image(new Vector2(128, 32), Color.White)));
            GraphicalSceneEnity e = new GraphicalSceneEnity(null, null, sprite, new Vector2(3, 4));
            e.FramesCount = 3;
            e.NextFrameDelay = 1;
            e.DoAnimation = true;
            ComponentManager<GraphicalSceneEnity> manager = new ComponentManager<GraphicalSceneEnity>();
            manager.Add(e);
            // The velocity (3,4) gives a speed of 5.
            Assert.Equal(5, e.Speed, 3);
            manager.UpdateComponents();
            manager.UpdateComponents();
            Assert.Equal(new Vector2(6, 8), sprite.Position);
            // PreviousPosition is the position before the last update, not the starting one.
            Assert.Equal(new Vector2(3, 4), e.PreviousPosition);
            // With NextFrameDelay 1 the frame advances every second update: two updates give frame
            // 1, at texture x 32.
            Assert.Equal(1, e.CurrentFrame);
            Assert.Equal(new Rectangle(32, 0, 32, 32), sprite.TextureRectangle);
            for (int i = 0; i < 4; i++) manager.UpdateComponents();
            // Six updates give frame 3, which wraps to 0 with three frames.
            Assert.Equal(0, e.CurrentFrame);
            e.Direction = 90;
            Assert.Equal(-5, e.Velocity.Y, 3);
        }

        [Fact]
        public void SimpleCollisionChecksEverySide()
        {
            Rectangle r = new Rectangle(0, 0, 10, 10);
            Assert.True(SimpleCollision.Check(r, new Rectangle(9, 9, 5, 5)));
            // Rectangles that only share an edge at x 10 don't collide.
            Assert.False(SimpleCollision.Check(r, new Rectangle(10, 0, 5, 5)));
            // Circles whose centres are exactly the sum of their radii apart collide.
            Assert.True(SimpleCollision.Check(new Circle(Vector2.Zero, 1), new Circle(new Vector2(2, 0), 1)));
            Assert.False(SimpleCollision.Check(new Circle(Vector2.Zero, 1), new Circle(new Vector2(2.1f, 0), 1)));
            foreach (Vector2 center in new[] { new Vector2(-2, 5), new Vector2(12, 5), new Vector2(5, -2), new Vector2(5, 12) })
            {
                // Each centre lies 2 outside one side, so radius 3 reaches the rectangle and
                // radius 1 doesn't.
                Assert.True(SimpleCollision.Check(r, new Circle(center, 3)));
                Assert.False(SimpleCollision.Check(r, new Circle(center, 1)));
            }
            // Points on the edge count as inside, here the corner (10,10).
            Assert.True(SimpleCollision.IsPointInside(r, new Vector2(10, 10)));
            Assert.False(SimpleCollision.IsPointInside(r, new Vector2(10.5f, 3)));
            // (1,3) is exactly 2 from the centre, on the edge; (3,3) is about 2.83 away, outside.
            Assert.True(SimpleCollision.IsPointInside(new Circle(Vector2.One, 2), new Vector2(1, 3)));
            Assert.False(SimpleCollision.IsPointInside(new Circle(Vector2.One, 2), new Vector2(3, 3)));
        }

        [Fact]
        public void DirectionsAreDegreesWithNinetyUp()
        {
            // Direction 90 points up, which is negative y on screen.
            Assert.Equal(-2, GameMath.LengthDir(2, 90).Y, 4);
            Assert.Equal(90, GameMath.CountDirection(0, -1), 4);
            Assert.Equal(270, GameMath.FlipDirection(90), 4);
            // Angles are brought into 0 to 360: -370 becomes 350 and 720 becomes 0.
            Assert.Equal(350, GameMath.AdjustDirection(-370), 4);
            Assert.Equal(0, GameMath.AdjustDirection(720), 4);
            // Channels are clamped: 200 + 100 stops at 255, 5 - 10 stops at 0, and alpha 255 - 128
            // gives 127.
            Assert.Equal(new Color(255, 0, 10, 127), new Color(200, 5, 10) + new Color(100, 0, 0, 0) - new Color(0, 10, 0, 128));
        }
    }
}
