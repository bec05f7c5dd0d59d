/*
 * Drives the briritor game's ScnGame scene through a GameHandler that is set up in the game's
 * folder. The tests feed key and mouse events straight to the scene and step updates by hand, then
 * read private fields by reflection to check the player's movement, particle trail, click bursts,
 * attractor, sound recorder and speed settings. The constructor changes the current directory
 * before it builds the window and scene, and Dispose exits the game and restores the directory, so
 * each test starts from a fresh scene. The last two tests build bare ParticleSystem instances and
 * check particle stepping, death emitters, attractor swapping and destructor timing against worked
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using briritor;
using briritor.GameObjects;
using briritor.GameScenes;
using Smart2DGameFramework.Audio;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Particles;
using Smart2DGameFramework.Window;
using Xunit;
using V = Smart2DGameFramework.Vector2;

namespace Smart2DGameFramework.Tests
{
    public class BriritorTests : IDisposable
    {
        /// <summary>
        /// Colours the click tests match with Equals: left clicks make particles of the first
        /// colour, and right clicks make particles of the second, each of which leaves particles of
        /// the first colour when it dies.
        /// </summary>
        static readonly Color Blue = new Color(0, 128, 255, 30), Gold = new Color(255, 255, 0, 200);
        /// <summary>
        /// Directory before the constructor changes it, put back in Dispose.
        /// </summary>
        readonly string _dir = Environment.CurrentDirectory;
        readonly GameHandler _game;
        readonly ScnGame _scene;

        // as Program.Main joins them, from the game's folder
        public BriritorTests()
        {
            // CodeBase is a file URI, so it is turned into a local path before the folder is
            // taken; the game's assets then load relative to this directory.
            Environment.CurrentDirectory = Path.GetDirectoryName(new Uri(typeof(BriritorTests).Assembly.CodeBase).LocalPath) + "/../../briritor";
            _game = new GameHandler(new RenderWindow("xd", 800, 600));
            // The Q/E/F/G test expects 30 and 4 after its key sequence, starting from these two
            // values.
            _game.GameSpeed = 60;
            _game.MaxSkippedFrames = 5;
            _game.CurrentScene = _scene = new ScnGame(_game);
        }

        /// <summary>
        /// Restoring the directory keeps relative paths working for the tests that run next.
        /// </summary>
        public void Dispose() { _game.Exit(); Environment.CurrentDirectory = _dir; }

        /// <summary>
        /// Reads a private instance field by name from the object's runtime type, or from t when
        /// given. t is needed when the field is declared on a base class, as _components on
        /// GameScene is, because GetField with these flags doesn't return private fields of base
        /// types.
        /// </summary>
        static T F<T>(object o, string name, Type t = null) { return (T)(t ?? o.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
        /// <summary>
        /// Read anew on each use, so it always gives the player that _scene holds.
        /// </summary>
        ObjPlayer P { get { return F<ObjPlayer>(_scene, "p"); } }
        /// <summary>
        /// The live particle list of the player's particle system, so counts and positions reflect
        /// every change made by the last update or key.
        /// </summary>
        List<Particle> Ps { get { return F<List<Particle>>(F<ParticleSystem>(P, "system"), "_particles"); } }
        /// <summary>
        /// Sends only KeyPressed, with _game as sender; a key counts as held until a test calls
        /// KeyReleased itself.
        /// </summary>
        void Key(params KeyCode[] ks) { foreach (var k in ks) _scene.KeyPressed(_game, new KeyEventArgs(k)); }
        void Click(MouseButton b, float x, float y) { _scene.MouseButtonPressed(_game, new MouseButtonEventArgs(b, new V(x, y))); }
        /// <summary>
        /// Updates without rendering.
        /// </summary>
        void Updates(int n) { for (int i = 0; i < n; i++) _game.Update(); }
        static void Updates(ParticleSystem s, int n) { for (int i = 0; i < n; i++) s.Update(); }
        /// <summary>
        /// Distance from a particle to the point (x, y).
        /// </summary>
        static float D(Particle p, float x, float y) { return GameMath.PointDistance(p.Position, new V(x, y)); }
        int Count(Color c) { return Ps.Count(p => p.Color.Equals(c)); }

        [Fact]
        public void Start_ShowsTrailRatesAndTestWindow()
        {
            // Ten updates with the trail on give exactly 50 particles.
            Updates(10);
            _game.Render();
            Assert.Equal(50, Ps.Count);
            // Only Update and Render are called here, not Run, and the text still shows zeros.
            Assert.Equal("FPS: 0 UPS: 0", F<Text>(_scene, "_fpstps").DisplayedString);
            // _components is private to the base GameScene, so its type is passed to F; Single
            // fails unless there is exactly one Okno.
            Okno o = F<List<GameComponent>>(_scene, "_components", typeof(ScenesAndObjects.GameScene)).OfType<Okno>().Single();
            // The four values are compared in one array so a mismatch shows all of them.
            Assert.Equal(new object[] { "testxd", new V(20, 20), 300f, 400f }, new object[] { o.Title.DisplayedString, o.Position, o.Width, o.Height });
        }

        [Fact]
        public void Wasd_MoveFiveAnUpdate_TrailGoesBehind()
        {
            // Holding d moves the player 10 in two updates, 5 per update. The newest trail
            // particle heads left (near 180), against the motion.
            Key(KeyCode.d); Updates(2);
            Assert.Equal(new V(10, 0), P.shape.Position);
            Assert.InRange(Ps.Last().Direction, 135f, 225f);
            // With s held as well, both axes move 5 per update, from (10, 0) to (20, 10). The
            // trail heads between 90 and 180, against the down-right motion.
            Key(KeyCode.s); Updates(2);
            Assert.Equal(new V(20, 10), P.shape.Position);
            Assert.InRange(Ps.Last().Direction, 90f, 180f);
            // w was never pressed, yet after its release two updates leave the position where it
            // was.
            _scene.KeyReleased(_game, new KeyEventArgs(KeyCode.w)); Updates(2);
            Assert.Equal(new V(20, 10), P.shape.Position);
        }

        [Fact]
        public void Z_TogglesTheTrail_X_EmitsOneBurst()
        {
            Updates(2);
            // Two updates with the trail on leave 10 particles. z turns the trail off, so the four
            // updates that follow add none, while those 10 stay alive.
            Key(KeyCode.z); Updates(4);
            Assert.Equal(10, Ps.Count);
            // x emits its 10 at once, without an update.
            Key(KeyCode.x);
            Assert.Equal(20, Ps.Count);
            // A second z turns the trail back on, and two updates add 10, for 30.
            Key(KeyCode.z); Updates(2);
            Assert.Equal(30, Ps.Count);
        }

        [Fact]
        public void Clicks_BurstBlueAndGoldThatBurstsBlueOnDeath_RAtThePlayer()
        {
            // Turning the trail off first means only click particles are counted.
            Key(KeyCode.z);
            Click(MouseButton.Left, 600, 100);
            // The 40 blue particles of a left click appear at once on a ring of radius 5 around
            // the click point.
            Assert.Equal(40, Ps.Count(p => p.Color.Equals(Blue) && Math.Abs(D(p, 600, 100) - 5) < 0.01));
            Updates(120);
            Click(MouseButton.Right, 600, 150);
            // Only gold particles within 100 of the right click are counted.
            int gold = Ps.Count(p => p.Color.Equals(Gold) && D(p, 600, 150) <= 100);
            Assert.InRange(gold, 20, 30);
            Updates(180);
            // After 180 more updates the blue count is exactly 40 for each of those gold
            // particles.
            Assert.Equal(40 * gold, Count(Blue));
            Updates(120);
            Key(KeyCode.r);
            // The player never moved, so r emits 40 blue particles within 5.01 of (0, 0).
            Assert.Equal(40, Ps.Count(p => p.Color.Equals(Blue) && D(p, 0, 0) < 5.01));
            Assert.InRange(Count(Gold), 20, 30);
        }

        [Fact]
        public void UIO_SetTheAttractorMode_KL_StepItsForce()
        {
            // The same attractor object is read once; the key presses below change it in place.
            var atr = F<CircularAttractor>(P, "atr");
            // z turns the trail off so only the bursts are measured. Then k three times and l once
            // step the force to 0.21, and u sets the mode for the first burst.
            Key(KeyCode.z, KeyCode.k, KeyCode.k, KeyCode.k, KeyCode.l, KeyCode.u);
            Assert.Equal(0.21, atr.Force, 4);
            Click(MouseButton.Left, 350, 330);
            // A snapshot taken before the second click, so that Except below leaves only the
            // particles of the second burst.
            var pulled = Ps.ToList();
            Updates(12);
            Key(KeyCode.i);
            Click(MouseButton.Left, 350, 330);
            var pushed = Ps.Except(pulled).ToList();
            Updates(12);
            // Both bursts start at y 330, and the two modes leave them on opposite sides of it.
            // The first burst has had 24 updates and the second only 12.
            Assert.InRange(pulled.Average(p => p.Position.Y), 331, 340);
            Assert.InRange(pushed.Average(p => p.Position.Y), 320, 329);
            Key(KeyCode.o);
            // o switches the same attractor to Swap.
            Assert.Equal(Attractor.AttractorMode.Swap, atr.Mode);
        }

        [Fact]
        public void Keys123_RecordStopAndPlayBack()
        {
            // the null sink stand-in may hold back what it captured for up to 2 s after the device opened
            Key(KeyCode.Num1); Thread.Sleep(2500); Key(KeyCode.Num2);
            // The bounds are a tenth of 44100 samples and five times 44100, kept loose around the
            // 2.5 s between the 1 and 2 keys.
            Assert.InRange(F<SoundRecorder>(P, "rec").Buffer.SampleCount, 4410ul, 5 * 44100ul);
            Key(KeyCode.Num3);
            Assert.Equal(SoundStatus.Playing, F<Sound>(P, "rsnd").Status);
        }

        [Fact]
        public void QE_SetTheSpeedThatUpsFollows_FG_TheSkippedFrames()
        {
            // q and e step GameSpeed, and f and g step MaxSkippedFrames, starting from 60 and 5 as
            // set in the constructor.
            Key(KeyCode.q, KeyCode.q, KeyCode.e, KeyCode.q, KeyCode.q, KeyCode.f, KeyCode.f, KeyCode.g);
            Assert.Equal(new[] { 30, 4 }, new[] { _game.GameSpeed, _game.MaxSkippedFrames });
            // Run turns the real loop, and the handler ends it on the first update after 1.5 s of
            // wall time.
            DateTime end = DateTime.Now.AddSeconds(1.5);
            _game.Updated += (s, e) => { if (DateTime.Now > end) _game.Exit(); };
            _game.Run();
            // A speed of 30 gives about 30 updates per second.
            Assert.InRange(_game.Ups, 27, 31);
            // During Run the scene writes the measured Ups into its text.
            Assert.EndsWith("UPS: " + _game.Ups, F<Text>(_scene, "_fpstps").DisplayedString);
        }

        [Fact]
        public void LControl_RestartsWithANewPlayer_LShift_CollectsGarbage()
        {
            // The player moves first, so that the new player's zero position is a real change.
            Key(KeyCode.d); Updates(2);
            // LControl replaces the current scene with a new ScnGame; _scene still points at the
            // old one.
            Key(KeyCode.LControl);
            ScnGame scene = Assert.IsType<ScnGame>(_game.CurrentScene);
            Assert.NotSame(_scene, scene);
            Assert.Equal(V.Zero, F<ObjPlayer>(scene, "p").shape.Position);
            // Counts collections of the oldest generation, so the count can only have grown if
            // LShift forced a full collection.
            int gcs = GC.CollectionCount(GC.MaxGeneration);
            scene.KeyPressed(_game, new KeyEventArgs(KeyCode.LShift));
            Assert.True(GC.CollectionCount(GC.MaxGeneration) > gcs);
        }

        [Fact]
        public void Particles_StepFadeDie_BurstOnDeathOnlyWhenUsed_ExplodeAimsOut()
        {
            var sys = new ParticleSystem();
            var ps = F<List<Particle>>(sys, "_particles");
            // A particle that lives 4 updates, slows by 0.5 and loses 100 alpha per update, and
            // turns by 3. When it dies it can burst into 4 particles that explode outward.
            var pe = new PointEmitter(new Particle { MaxLifeTime = 4, Speed = 2, SpeedIncrement = -0.5f, Color = new Color(9, 9, 9, 250), ColorDecrement = new Color(0, 0, 0, 100),
                RotationIncrement = 3, EmitterOnThisDeath = new CircularEmitter(new Particle(), 4, 4, Emitter.EmitterMode.Explode, 0, 1) }, 1, 1, 0);
            sys.AddComponent(pe);
            // With the emitter inactive, particles come only from the explicit Emitt calls.
            pe.Active = false;
            pe.Emitt();
            Particle p = ps[0];
            // Each step moves by the current speed and then lowers it by 0.5. So x runs 2, 3.5,
            // 4.5 and speed runs 1.5, 1, 0.5. Alpha 250 falls to 150, 50 and then stops at 0, and
            // rotation reaches 3 × 3 = 9.
            Updates(sys, 3);
            Assert.Equal(new object[] { new V(4.5f, 0), 0.5f, new Color(9, 9, 9, 0), 9f }, new object[] { p.Position, p.Speed, p.Color, p.Rotation });
            Updates(sys, 1);
            // The fourth update reaches MaxLifeTime 4 and removes the particle; its death emitter
            // doesn't fire because UseEmittersOnParticleDeath is still false.
            Assert.Empty(ps);
            sys.UseEmittersOnParticleDeath = true;
            pe.Emitt();
            Updates(sys, 4);
            // With the flag on, the fourth step takes a new particle to x 5 (4.5 + 0.5) and its
            // death replaces it with 4 particles. After their first move each is 1 from (5, 0) and
            // heads straight away from it.
            Assert.Equal(4, ps.Count);
            Assert.All(ps, q => Assert.Equal(1, D(q, 5, 0), 3));
            Assert.All(ps, q => Assert.Equal(GameMath.CountDirection(q.Position - new V(5, 0)), q.Direction, 1));
        }

        [Fact]
        public void Attractor_SwapAlternatesWithinRadius_DestructorRemovesEveryIntervalPlusOne()
        {
            var sys = new ParticleSystem();
            var ps = F<List<Particle>>(sys, "_particles");
            // A long lifetime, so no particle dies during the test.
            var pe = new PointEmitter(new Particle { MaxLifeTime = 99, Position = new V(110, 100) }, 1, 1, 0);
            var a = new CircularAttractor(new V(100, 100), 1, Attractor.AttractorMode.Swap, 20, 0);
            sys.AddComponent(pe); sys.AddComponent(a);
            pe.Active = false;
            // Two particles: one 10 from the attractor's centre and one 50 from it.
            pe.Emitt(); pe.Properties.Position = new V(150, 100); pe.Emitt();
            // Select is lazy, so the four updates run only when string.Join enumerates vx. Each
            // value is the x part of the first particle's velocity after one update.
            var vx = Enumerable.Range(0, 4).Select(i => { sys.Update(); return Math.Round(GameMath.LengthDir(ps[0].Speed, ps[0].Direction).X, 3); });
            // The velocity alternates between a unit push and zero; either sign passes.
            Assert.Contains(string.Join(" ", vx), new[] { "1 0 1 0", "-1 0 -1 0" });
            // The particle at x 150 lies outside the attractor's reach, so its speed stays 0.
            Assert.Equal(0, ps[1].Speed);
            // The attractor is turned off so that only the destructor acts from here on.
            a.Active = false;
            sys.AddComponent(new CircularDestructor(new V(100, 100), 1, 20));
            Updates(sys, 1);
            // The destructor removes nothing on its first update.
            Assert.Equal(2, ps.Count);
            Updates(sys, 1);
            // On the second update the particle near the centre is removed, and the one at x 150,
            // outside the destructor's reach, stays where it was.
            Assert.Equal(new V(150, 100), ps.Single().Position);
        }
    }
}
