namespace Smart2DGameFramework.Graphics.Particles
{
    /// <summary>
    /// One particle, or the template an emitter copies. It moves Speed pixels an update in
    /// Direction and dies after MaxLifeTime updates.
    /// </summary>
    public class Particle
    {
        private Color _color;
        private bool _colorSet;

        public Sprite Graphics;
        public Vector2 Position;
        public float Direction;
        public float Speed;
        public float SpeedIncrement;
        public Color ColorDecrement;
        public float Rotation;
        public float RotationIncrement;
        public int MaxLifeTime;
        public int LifeTime;
        /// <summary>
        /// Emits where this particle dies, when its system uses emitters on particle death.
        /// </summary>
        public Emitter EmitterOnThisDeath;

        public Particle() { }

        public Particle(Particle p)
        {
            Graphics = p.Graphics;
            Position = p.Position;
            Direction = p.Direction;
            Speed = p.Speed;
            SpeedIncrement = p.SpeedIncrement;
            _color = p._color;
            _colorSet = p._colorSet;
            ColorDecrement = p.ColorDecrement;
            Rotation = p.Rotation;
            RotationIncrement = p.RotationIncrement;
            MaxLifeTime = p.MaxLifeTime;
            EmitterOnThisDeath = p.EmitterOnThisDeath;
        }

        /// <summary>
        /// The picture's colour, unless a colour was set.
        /// </summary>
        public Color Color
        {
            get { return _colorSet || Graphics == null ? _color : Graphics.Color; }
            set { _color = value; _colorSet = true; }
        }

        /// <summary>
        /// Moves one update on; returns false once the particle is dead.
        /// </summary>
        internal bool Step()
        {
            Position += GameMath.LengthDir(Speed, Direction);
            Speed += SpeedIncrement;
            Color -= ColorDecrement;
            Rotation += RotationIncrement;
            LifeTime++;
            return LifeTime < MaxLifeTime;
        }
    }
}
