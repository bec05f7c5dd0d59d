using System;

namespace Smart2DGameFramework.Graphics.Particles
{
    /// <summary>
    /// Makes copies of its template particle (Properties): while Active, minCount to maxCount of
    /// them every interval + 1 updates, and at once on Emitt.
    /// </summary>
    public abstract class Emitter : Logic.Activable
    {
        public enum EmitterMode { Explode, Circular, Random }

        protected static readonly Random Random = new Random();
        private readonly int _minCount, _maxCount, _interval;
        private readonly bool _ranges;
        private readonly float _minDirection, _maxDirection, _minSpeed, _maxSpeed;
        private int _waited;
        internal ParticleSystem System;

        public Particle Properties;

        protected Emitter(Particle template, int minCount, int maxCount, int interval)
        {
            Properties = template;
            _minCount = minCount;
            _maxCount = maxCount;
            _interval = interval;
        }

        protected Emitter(Particle template, int minCount, int maxCount, int interval, float minDirection, float maxDirection, float minSpeed, float maxSpeed)
            : this(template, minCount, maxCount, interval)
        {
            _ranges = true;
            _minDirection = minDirection;
            _maxDirection = maxDirection;
            _minSpeed = minSpeed;
            _maxSpeed = maxSpeed;
        }

        /// <summary>
        /// Emits once, at Properties.Position.
        /// </summary>
        public void Emitt()
        {
            if (System != null) EmittInto(System, Properties.Position);
        }

        internal void Update()
        {
            if (!Active) return;
            if (_waited >= _interval) { Emitt(); _waited = 0; }
            else _waited++;
        }

        internal void EmittInto(ParticleSystem system, Vector2 position)
        {
            int count = Random.Next(_minCount, _maxCount + 1);
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle(Properties);
                p.Color = Properties.Color;
                p.LifeTime = 0;
                p.Position = position;
                if (_ranges)
                {
                    p.Direction = GameMath.RandomFloat(Random, _minDirection, _maxDirection);
                    p.Speed = GameMath.RandomFloat(Random, _minSpeed, _maxSpeed);
                }
                Place(p, i, count);
                system.Add(p);
            }
        }

        /// <summary>
        /// Sets where the i-th of count new particles starts and where it goes.
        /// </summary>
        protected abstract void Place(Particle particle, int i, int count);
    }

    /// <summary>
    /// Emits from one point, in the template's direction and speed or in the given ranges.
    /// </summary>
    public class PointEmitter : Emitter
    {
        public PointEmitter(Particle template, int minCount, int maxCount, int interval)
            : base(template, minCount, maxCount, interval) { }

        public PointEmitter(Particle template, int minCount, int maxCount, int interval, float minDirection, float maxDirection, float minSpeed, float maxSpeed)
            : base(template, minCount, maxCount, interval, minDirection, maxDirection, minSpeed, maxSpeed) { }

        protected override void Place(Particle particle, int i, int count) { }
    }

    /// <summary>
    /// Emits from a circle round Properties.Position. Circular: evenly round it, moving outwards;
    /// Explode: at random points on it, moving outwards; Random: at random points in it, in the
    /// template's (or the given) direction and speed.
    /// </summary>
    public class CircularEmitter : Emitter
    {
        private readonly EmitterMode _mode;
        private readonly float _radius;

        public CircularEmitter(Particle template, int minCount, int maxCount, EmitterMode mode, int interval, float radius)
            : base(template, minCount, maxCount, interval)
        {
            _mode = mode;
            _radius = radius;
        }

        public CircularEmitter(Particle template, int minCount, int maxCount, EmitterMode mode, int interval, float radius, float minDirection, float maxDirection, float minSpeed, float maxSpeed)
            : base(template, minCount, maxCount, interval, minDirection, maxDirection, minSpeed, maxSpeed)
        {
            _mode = mode;
            _radius = radius;
        }

        protected override void Place(Particle particle, int i, int count)
        {
            float angle = _mode == EmitterMode.Circular ? 360f * i / count : GameMath.RandomFloat(Random, 0, 360);
            float distance = _mode == EmitterMode.Random ? GameMath.RandomFloat(Random, 0, _radius) : _radius;
            particle.Position += GameMath.LengthDir(distance, angle);
            if (_mode != EmitterMode.Random) particle.Direction = angle;
        }
    }
}
