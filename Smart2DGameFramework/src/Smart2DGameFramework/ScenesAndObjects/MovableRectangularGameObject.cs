namespace Smart2DGameFramework.ScenesAndObjects
{
    /// <summary>
    /// Movable rectangular game object is the base object to every game object
    /// that is supposed to have simple basic moving system based on a vector,
    /// having direction as angle in radians, speed and x/y speeds, where
    /// direction and speed are control parameters, while x/y speeds are used
    /// to control the movement and direction.
    /// </summary>
    public class MovableRectangularGameObject : RectangularGameObject
    {
        /// <summary>
        /// Axis speeds are the only stored movement state; Speed and Direction are derived from
        /// them.
        /// </summary>
        private float _horizontalSpeed;
        private float _verticalSpeed;

        /// <summary>
        /// Speed in X axis
        /// </summary>
        public float HorizontalSpeed
        {
            get { return _horizontalSpeed; }
            set { _horizontalSpeed = value; }
        }

        /// <summary>
        /// Speed in Y axis
        /// </summary>
        public float VerticalSpeed
        {
            get { return _verticalSpeed; }
            set { _verticalSpeed = value; }
        }

        /// <summary>
        /// Speed as length of the movement vector.
        /// </summary>
        public float Speed
        {
            get { return GameMath.CountSpeed(_horizontalSpeed, _verticalSpeed); }
            // Setting Speed rebuilds both axis speeds from the new length and the current
            // Direction value.
            set { GameMath.CountHVSpeed(value, Direction, out _horizontalSpeed, out _verticalSpeed); }
        }

        /// <summary>
        /// Direction as angle (can be both positive or negative) and
        /// can be calculated with radians, so make sure to use
        /// <see cref="GameMath.DirectionVectorRadians"/>
        /// method for example.
        /// </summary>
        public float Direction
        {
            get { return GameMath.CountDirection(_horizontalSpeed, _verticalSpeed); }
            // Setting Direction keeps the current Speed and recomputes both axis speeds from it.
            set { GameMath.CountHVSpeed(Speed, value, out _horizontalSpeed, out _verticalSpeed); }
        }
        
        /// <summary>
        /// Default object starts at rest, with a zero-sized mask at the origin.
        /// </summary>
        public MovableRectangularGameObject(GameHandler game) : this(game, new Rectangle(0, 0, 0, 0), 0, 0) { }
        public MovableRectangularGameObject(GameHandler game, Rectangle mask, float horizontalSpeed, float verticalSpeed) : base(game, mask)
        {
            _horizontalSpeed = horizontalSpeed;
            _verticalSpeed = verticalSpeed;
        }
        
        public override void Update()
        {
            base.Update();

            // Moves one step of the axis speeds per Update call, so speeds are in units per
            // update, not per second; speeds 2 and -1 take (10,10) to (12,9).
            Position += new Vector2(_horizontalSpeed, _verticalSpeed);
        }
    }
}
