/*
 * Advances a list of particles by one step on each Update call. The emitters run first, then the
 * attractors bend the velocities of nearby particles, then the destructors remove those inside
 * their radius, and finally every remaining particle is stepped and the ones past their life limit
 * are dropped. Attractors and destructors each keep their own wait counter and share only the
 * particle list passed to them. Render draws each particle through its Sprite, putting that
 * sprite's colour back afterwards.
 */
using System.Collections.Generic;

namespace Smart2DGameFramework.Graphics.Particles
{
    /// <summary>
    /// Pulls (Attract), pushes (Repel) or, in turns, both (Swap) the particles near it.
    /// </summary>
    public abstract class Attractor : Logic.Activable
    {
        /// <summary>
        /// Swap flips between attracting and repelling each time the attractor fires, not on every
        /// update.
        /// </summary>
        public enum AttractorMode { Attract, Repel, Swap }

        public AttractorMode Mode;
        public float Force;

        internal abstract void Update(List<Particle> particles);
    }

    /// <summary>
    /// Every interval + 1 updates, turns the particles within its radius toward its position
    /// (or away from it) by Force.
    /// </summary>
    public class CircularAttractor : Attractor
    {
        /// <summary>
        /// The number of updates skipped between firings; 0 fires on every update.
        /// </summary>
        private readonly int _interval;
        private int _waited;
        /// <summary>
        /// Toggled on every firing in any mode, but only Swap reads it, so the first Swap firing
        /// repels.
        /// </summary>
        private bool _repelTurn;

        public Vector2 Position;
        public float Radius;

        public CircularAttractor(Vector2 position, float force, AttractorMode mode, float radius, int interval)
        {
            Position = position;
            Force = force;
            Mode = mode;
            Radius = radius;
            _interval = interval;
        }

        internal override void Update(List<Particle> particles)
        {
            if (!Active) return;
            // With interval 2, updates 1 and 2 only count up and update 3 fires and resets, so it
            // acts every 3 updates.
            if (_waited < _interval) { _waited++; return; }
            _waited = 0;
            _repelTurn = !_repelTurn;
            bool repel = Mode == AttractorMode.Repel || (Mode == AttractorMode.Swap && _repelTurn);
            foreach (Particle p in particles)
            {
                float distance = GameMath.PointDistance(p.Position, Position);
                // A particle exactly on the centre is skipped because dividing by a zero distance
                // would give an infinite or NaN pull.
                if (distance > Radius || distance == 0) continue;
                // Dividing the offset by the distance makes a unit vector toward the centre, so
                // the pull has length Force; e.g. a particle 10 px left of the centre with Force 2
                // gets (2, 0), and repelling negates it.
                Vector2 pull = (Position - p.Position) * ((repel ? -Force : Force) / distance);
                // The particle's speed and direction become a vector, the pull is added, and the
                // sum is split back into speed and direction.
                Vector2 velocity = GameMath.LengthDir(p.Speed, p.Direction) + pull;
                p.Speed = GameMath.CountSpeed(velocity);
                p.Direction = GameMath.CountDirection(velocity);
            }
        }
    }

    /// <summary>
    /// Every interval + 1 updates, removes the particles within its radius.
    /// </summary>
    public class CircularDestructor : Logic.Activable
    {
        private readonly int _interval;
        private int _waited;

        public Vector2 Position;
        public float Radius;

        public CircularDestructor(Vector2 position, int interval, float radius)
        {
            Position = position;
            _interval = interval;
            Radius = radius;
        }

        internal void Update(List<Particle> particles)
        {
            if (!Active) return;
            if (_waited < _interval) { _waited++; return; }
            _waited = 0;
            // The test is inclusive, so a particle exactly on the radius is removed too.
            particles.RemoveAll(p => GameMath.PointDistance(p.Position, Position) <= Radius);
        }
    }

    /// <summary>
    /// Holds particles and the emitters, attractors and destructors that act on them.
    /// </summary>
    public class ParticleSystem
    {
        private readonly List<Particle> _particles = new List<Particle>();
        private readonly List<Emitter> _emitters = new List<Emitter>();
        private readonly List<Attractor> _attractors = new List<Attractor>();
        private readonly List<CircularDestructor> _destructors = new List<CircularDestructor>();

        /// <summary>
        /// When set, a dying particle's EmitterOnThisDeath emits where it died.
        /// </summary>
        public bool UseEmittersOnParticleDeath;

        public int NumberOfParticles { get { return _particles.Count; } }

        /// <summary>
        /// The emitter is given this system, which it can later feed through the internal Add.
        /// </summary>
        public void AddComponent(Emitter emitter) { emitter.System = this; _emitters.Add(emitter); }
        public void AddComponent(Attractor attractor) { _attractors.Add(attractor); }
        public void AddComponent(CircularDestructor destructor) { _destructors.Add(destructor); }

        internal void Add(Particle particle) { _particles.Add(particle); }

        public void Update()
        {
            foreach (Emitter e in _emitters) e.Update();
            foreach (Attractor a in _attractors) a.Update(_particles);
            foreach (CircularDestructor d in _destructors) d.Update(_particles);
            // Dead particles are gathered during the filter and emitted from afterwards, so new
            // particles are not added to the list while RemoveAll is still going through it.
            List<Particle> dead = new List<Particle>();
            _particles.RemoveAll(p =>
            {
                if (p.Step()) return false;
                dead.Add(p);
                return true;
            });
            // Only particles that die of age reach this list; those removed by destructors never
            // trigger their death emitter.
            if (!UseEmittersOnParticleDeath) return;
            foreach (Particle p in dead)
                if (p.EmitterOnThisDeath != null) p.EmitterOnThisDeath.EmittInto(this, p.Position);
        }

        public void Render(GameHandler game)
        {
            foreach (Particle p in _particles)
            {
                // Particles copied from one template share the same Sprite, so it is set up anew
                // for each particle before drawing.
                Sprite g = p.Graphics;
                if (g == null) continue;
                Color color = g.Color;
                g.Position = p.Position;
                g.Rotation = p.Rotation;
                g.Color = p.Color;
                g.Render(game);
                // The sprite's own colour is restored because a particle without a set colour
                // reads it through Particle.Color; position and rotation are left as the last
                // particle set them.
                g.Color = color;
            }
        }
    }
}
