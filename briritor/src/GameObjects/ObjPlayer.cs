/*
 * A player-controlled circle drives a particle playground. Keys set the stored horizontal and
 * vertical speed components, Update moves the shape by them and aims a trail emitter from its
 * position, and Render draws the particles, a status line and then the shape. Two circular
 * emitters fire only on demand. An attractor that starts in Repel mode can be switched and tuned
 * at run time, and number keys drive a sound recorder. Speed and direction are not stored; they
 * are derived from the component pair each time they are read.
 */
using Smart2DGameFramework.ScenesAndObjects;
using Smart2DGameFramework.Window;
using Smart2DGameFramework.Graphics.Particles;
using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Audio;
using System;

namespace briritor.GameObjects
{
    public class ObjPlayer : GameObject
    {
        public Shape shape;
        Shape testShape;
        /// <summary>
        /// Last heading that dir returned while the player was moving. It is reused when both speed
        /// and direction read zero, so the trail keeps its aim while the player stands still.
        /// </summary>
        float olddir;

        /// <summary>
        /// Displacement added to shape.Position on each Update. This pair is the only stored motion
        /// state: speed and dir are computed from it, and KeyPressed keeps each value within [-10,
        /// 10].
        /// </summary>
        float vspeed;
        float hspeed;

        float speed
        {
            get
            {
                return GameMath.CountSpeed(hspeed, vspeed);
            }
            // Assigning speed keeps the current dir, which is read from the old components, and
            // rebuilds both components through GameMath.CountHVSpeed.
            set
            {
                GameMath.CountHVSpeed(value, dir, out hspeed, out vspeed);
            }
        }
        
        float dir
        {
            get
            {
                var _dir = GameMath.CountDirection(hspeed, vspeed);
                // A zero direction together with zero speed means no movement, so the cached
                // heading is returned. Otherwise the new heading is stored, which means every read
                // while moving, including the one in each Update, refreshes olddir.
                if (_dir == 0f && speed == 0f)
                    return olddir;
                else
                { olddir = _dir; return _dir; }
            }
            set
            {
                // Assigning dir keeps the current speed magnitude and recomputes the components
                // for the new heading.
                GameMath.CountHVSpeed(speed, value, out hspeed, out vspeed);
            }
        }

        ParticleSystem system;
        Emitter emitter;

        Emitter circblue;
        Emitter circgold;

        System.Random rnd;
        CircularAttractor atr;

        Music msc;
        SoundRecorder rec;
        Sound rsnd;
        bool recording;

        Rectangle r1 = new Rectangle(0f, 0f, 0f, 0f);
        Rectangle r2 = new Rectangle(50f, 50f, 100f, 100f);
        bool coll = false;

        Sprite testSprite;

        public ObjPlayer(GameHandler game) : base(game)
        {
            shape = Shape.Circle(new Vector2(20f, 20f), 32f, Color.Green);
            shape.Outline = true;
            shape.OutlineWidth = 5f;
            shape.Position = new Vector2(0f, 0f);
            shape.Origin = new Vector2(10f, 10f);

            testShape = Shape.Line(new Vector2(40f, 30f), new Vector2(400f, 500f), 3f, Color.Green);
            testShape.Position = new Vector2(50f, 50f);
            testShape.OutlineWidth = 20f;
            testShape.Origin = new Vector2(0f, 0f);

            system = new ParticleSystem();
            Particle p = new Particle();
            // The texture is loaded from the process's working directory with a backslash
            // separator, so particle.png must sit in whatever directory the game is launched from.
            Texture im = new Texture(Environment.CurrentDirectory + "\\"+ "particle.png");
            testSprite = new Sprite(im);
            testSprite.Position = new Vector2(0f, 0f);
            Sprite s = new Sprite(im);
            // Alpha 10 makes each trail particle almost transparent, so only dense overlap shows
            // clearly.
            s.Color = new Color(128, 128, 128, 10);
            s.Position = new Vector2(20f, 20f);
            p.Graphics = s;
            p.MaxLifeTime = 120;

            emitter = new PointEmitter(p, 10, 10, 1);
            emitter.Properties.Speed = 3f;
            emitter.Properties.SpeedIncrement = -0.02f;

            system.AddComponent(emitter);
            rnd = new System.Random();
            
            testShape = new Shape(shape);
            testShape.Rotation = 70f;
            testShape.Color = Color.Magenta;
            testShape.OutlineWidth = 30f;

            Particle cp = new Particle();
            cp.Speed = 1f;
            cp.MaxLifeTime = 120;
            cp.Graphics = new Sprite(im);
            
            // Alpha 30 keeps the blue ring faint so overlapping particles build up gradually.
            cp.Color = new Color(0, 128, 255, 30);
            circblue = new CircularEmitter(cp, 40, 40, Emitter.EmitterMode.Circular, 5, 5f);
            circblue.Active = false;

            // Built from cp, then given its own brighter colour, slower speed and longer lifetime
            // of 180.
            Particle cc = new Particle(cp);
            cc.Color = new Color(255, 255, 0, 200);
            cc.Speed = 0.5f;
            cc.MaxLifeTime = 180;

            // Gold bursts hand off to the blue emitter when their particles die; this relies on
            // UseEmittersOnParticleDeath being enabled below.
            circgold = new CircularEmitter(cc, 20, 30, Emitter.EmitterMode.Random, 5, 100f, 0f, 360f, 0.1f, 3f);
            circgold.Properties.ColorDecrement = new Color(0, 0, 0, 1);
            circgold.Properties.RotationIncrement = 1f;
            // Both circular emitters start inactive, so they only release particles through
            // explicit Emitt calls from the R key and mouse clicks.
            circgold.Active = false;
            circgold.Properties.EmitterOnThisDeath = circblue;

            system.AddComponent(circblue);
            system.AddComponent(circgold);

            atr = new CircularAttractor(new Vector2(350f,350f),0.01f,Attractor.AttractorMode.Repel,100f,5);
            system.AddComponent(atr);
            rec = new SoundRecorder();

            var destr = new CircularDestructor(new Vector2(100f, 100f), 2, 100f);

            system.UseEmittersOnParticleDeath = true;
        }

        public override void Update()
        {
            // The position moves first, so the emitter below spawns from this frame's location.
            shape.Position += new Vector2(hspeed, vspeed);
            emitter.Properties.Position = shape.Position;
            // The jitter is two terms, each NextDouble() times an integer from 30 to 44,
            // subtracted one from the other, so the offset lies strictly between -44 and 44. For
            // example, 0.5·40 − 0.25·32 = 12 is added to the value FlipDirection gives for the
            // current heading.
            emitter.Properties.Direction = GameMath.FlipDirection(dir) + Convert.ToSingle((rnd.NextDouble() * rnd.Next(30, 45)) - (rnd.NextDouble() * rnd.Next(30, 45)));
            
            // The particle system updates after the emitter's position and direction are set, so
            // the new settings apply in the same frame.
            system.Update();
        }

        public override void Render()
        {
            // Particles are drawn first and the shape last, so the player circle appears over the
            // trail.
            system.Render(Game);
            Text pl = new Text("particles: "+ system.NumberOfParticles+ "    attractor force:"+atr.Force);
            pl.Position = new Vector2(0f, 30f);
            pl.Render(Game);
            shape.Render(Game);
        }

        public override void KeyPressed(object sender, KeyEventArgs e)
        {
            // Each movement key sets one component to a fixed ±5 and leaves the other one
            // unchanged, so holding w and then pressing d moves diagonally.
            if (e.Code == KeyCode.w)
                vspeed = -5f;
            else if (e.Code == KeyCode.s)
                vspeed = 5f;
            if (e.Code == KeyCode.a)
                hspeed = -5f;
            else if (e.Code == KeyCode.d)
                hspeed = 5f;
            // Z switches continuous emission on or off, while X releases a single emission
            // regardless of that state.
            if (e.Code == KeyCode.z)
                emitter.Active = !emitter.Active;
            if (e.Code == KeyCode.x)
                emitter.Emitt();
            if (e.Code == KeyCode.u)
                atr.Mode = Attractor.AttractorMode.Attract;
            if (e.Code == KeyCode.i)
                atr.Mode = Attractor.AttractorMode.Repel;
            if (e.Code == KeyCode.o)
                atr.Mode = Attractor.AttractorMode.Swap;
            if (e.Code == KeyCode.k)
                atr.Force += 0.1f;
            if (e.Code == KeyCode.l)
                atr.Force -= 0.1f;
            // Num1 starts capturing and Num2 stops it. Num3 plays back whatever rec.Buffer holds
            // at that moment.
            if (e.Code == KeyCode.Num1)
            {
                rec.Start();
                recording = true;
            }
            if (e.Code == KeyCode.Num2)
            {
                rec.Stop();
                recording = false;
            }
            if (e.Code == KeyCode.Num3)
            {
                // rsnd holds the new Sound in a field, so it stays referenced after this handler
                // returns.
                rsnd = new Sound(rec.Buffer);
                rsnd.Play();
            }
            if (e.Code == KeyCode.r)
            {
                // Both bursts are placed at the player's current position before they fire.
                circblue.Properties.Position = shape.Position;
                circgold.Properties.Position = shape.Position;
                circblue.Emitt();
                circgold.Emitt();
            }
            if (e.Code == KeyCode.LControl)
                Game.CurrentScene = new GameScenes.ScnGame(Game);
            if (e.Code == KeyCode.LShift)
                GC.Collect();
            // The clamp runs after every key, bounding each component to [-10, 10].
            if (vspeed > 10f)
                vspeed = 10f;
            if (hspeed > 10f)
                hspeed = 10f;
            if (vspeed < -10f)
                vspeed = -10f;
            if (hspeed < -10f)
                hspeed = -10f;
        }

        public override void KeyReleased(object sender, KeyEventArgs e)
        {
            // Any key release zeroes both components, including non-movement keys, so releasing a
            // while still holding w also stops vertical motion.
            if (vspeed != 0f)
                vspeed = 0f;
            if (hspeed != 0f)
                hspeed = 0f;
        }

        /// <summary>
        /// Left click fires a blue burst and right click a gold burst at the cursor.
        /// </summary>
        public override void MouseButtonPressed(object sender, MouseButtonEventArgs e)
        {
            // Each burst is placed at the click position before Emitt so that it appears under the
            // cursor.
            if (e.Button == MouseButton.Left)
            {
                circblue.Properties.Position = e.Position;
                circblue.Emitt();
            }
            else if (e.Button == MouseButton.Right)
            {
                circgold.Properties.Position = e.Position;
                circgold.Emitt();
            }
        }
    }
}
