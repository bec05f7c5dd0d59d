using Smart2DGameFramework.Graphics;

namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// Encapsulates graphical object's scene logical behaviour.
    /// </summary>
    public class GraphicalSceneEnity : GameEnity
    {
        #region Private vars

        private GraphicalObject _graphics = null;
        private Vector2 _velocity = Vector2.Zero;

        private Vector2 _previousPosition = Vector2.Zero;

        private int _currentFrame = 0;
        private int _framesCount = 1;
        /// <summary>
        /// Default frame is a 32x32 cell at the texture origin; frames are laid out left to right
        /// in one row starting at this rectangle.
        /// </summary>
        private Rectangle _frameSize = new Rectangle(new Vector2(0, 0), new Vector2(32, 32));
        /// <summary>
        /// Counts updates, not milliseconds: with 15 the frame advances once every 16 updates,
        /// because the skip counter must reach 15 first.
        /// </summary>
        private int _nextFrameDelay = 15;
        private bool _doAnimation = false;
        private int _framesSkipped = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instace of GraphicalSceneEnity type.
        /// </summary>
        /// <param name="game">Game in which instance will be included.</param>
        public GraphicalSceneEnity(GameHandler game, GameScene scene) : this(game, scene, null, Vector2.Zero)
        {
        }

        /// <summary>
        /// Initializes a new instace of GraphicalSceneEnity type.
        /// </summary>
        /// <param name="game">Game in which instance will be included.</param>
        /// <param name="graphics">Graphical object which will be encapsulated.</param>
        public GraphicalSceneEnity(GameHandler game, GameScene scene, GraphicalObject graphics) : this(game, scene, graphics, Vector2.Zero)
        {
        }

        /// <summary>
        /// Initializes a new instace of GraphicalSceneEnity type.
        /// </summary>
        /// <param name="game">Game in which instance will be included.</param>
        /// <param name="graphics">Graphical object which will be encapsulated.</param>
        /// <param name="velocity">Initial velocity.</param>
        public GraphicalSceneEnity(GameHandler game, GameScene scene, GraphicalObject graphics, Vector2 velocity) : base(game, scene)
        {
            _graphics = graphics;
            _velocity = velocity;
            // Frame rectangle is only applied when graphics exist; setting Graphics later does not
            // reapply it until a frame property changes.
            if (_graphics != null)
                CountCurrentFrameRectangle();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Graphical object which is encapsulated in this instance and will be rendered in game.
        /// </summary>
        public virtual GraphicalObject Graphics
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        /// <summary>
        /// Specifies the position of this instance 
        /// (position of a graphical object encapsulated in it).
        /// </summary>
        public override Vector2 Position
        {
            // Position, Rotation, Origin, AABB and BoundingCircle all delegate to the graphics
            // object and throw when Graphics is null.
            get { return _graphics.Position;  }
            set { _graphics.Position = value; }
        }

        /// <summary>
        /// Specifies the position in which graphical object encapsulated in this instance was previous update.
        /// </summary>
        public override Vector2 PreviousPosition
        {
            get { return _previousPosition; }
        }

        /// <summary>
        /// Specifies the rotation of this instance 
        /// (rotation of a graphical object encapdulated in it, units are in degrees).
        /// </summary>
        public override float Rotation
        {
            get { return _graphics.Rotation; }
            set { _graphics.Rotation = value; }
        }

        /// <summary>
        /// Specifies the rotation and scaling origin of this instance 
        /// (rotation and scaling origin of graphical object encapsulated in it).
        /// Graphical objects should be rotated around their center by default.
        /// </summary>
        public override Vector2 Origin
        {
            get { return _graphics.Origin; }
            set { _graphics.Origin = value; }
        }
        
        /// <summary>
        /// Specifies the rotated AABB of this instance 
        /// (rotated AABB of graphical object encapsulated in it). Size and positions are in pixels.
        /// </summary>
        public override Rectangle AABB
        {
            get { return _graphics.AABB; }
        }

        /// <summary>
        /// Specifies the bounding circle of this instance 
        /// (bounding cicle of graphical object encapsulated in it).
        /// </summary>
        public override Circle BoundingCircle
        {
            get { return _graphics.BoundingCircle; }
        }

        public int FramesCount
        {
            get
            {
                return _framesCount;
            }
            set
            {
                _framesCount = value;
            }
        }

        public Rectangle FrameSize
        {
            get
            {
                return _frameSize;
            }
            set
            {
                _frameSize = value;
                // Changing the frame size immediately recomputes the sprite's texture rectangle
                // for the current frame.
                CountCurrentFrameRectangle();
            }
        }

        public int CurrentFrame
        {
            get
            {
                return _currentFrame;
            }
            set
            {
                // Out-of-range values are silently ignored, so the frame stays within 0 to
                // FramesCount - 1.
                if (value < 0 || value > FramesCount - 1) return;
                _currentFrame = value;
                CountCurrentFrameRectangle();
            }
        }

        public int NextFrameDelay
        {
            get
            {
                return _nextFrameDelay;
            }
            set
            {
                _nextFrameDelay = value;
            }
        }

        public bool DoAnimation
        {
            get
            {
                return _doAnimation;
            }
            set
            {
                _doAnimation = value;
            }
        }

        /// <summary>
        /// Specifies the velocity of this instance 
        /// (velocity of graphical object encapsulated in it).
        /// </summary>
        public override Vector2 Velocity
        {
            get { return _velocity;  }
            set { _velocity = value; }
        }

        /// <summary>
        /// Specifies the speed of this instance 
        /// (speed of graphical object encapsulated in it).
        /// </summary>
        public override float Speed
        {
            get { return GameMath.CountSpeed(_velocity); }
            // Speed and Direction are both derived from the velocity vector; setting one keeps the
            // other's current value.
            set { _velocity = GameMath.CountVelocity(value, Direction); }
        }

        /// <summary>
        /// Specifies the direction of this instance 
        /// (direction of graphical object encapsulated in it). 
        /// Direction is in degrees, 0 degrees direction is to the right. 
        /// Direction rotates counter-clockwise (90 degrees is up on the screen).
        /// </summary>
        public override float Direction
        {
            get { return GameMath.CountDirection(_velocity); }
            set { _velocity = GameMath.CountVelocity(Speed, value); }
        }

        #endregion

        #region Methods

        protected internal override void OnUpdate()
        {
            //base game object update
            base.OnUpdate();

            // Without graphics there is no position to move, so velocity and animation are not
            // applied.
            if (_graphics == null) return;

            //save privous position
            _previousPosition = _graphics.Position;

            //update object positions
            _graphics.Position += _velocity;

            if (_doAnimation)
            {
                if (_framesCount > 1)
                {
                    // The early return is safe only because it is the last step of the update;
                    // anything added below would be skipped on delay ticks.
                    if (_framesSkipped < _nextFrameDelay)
                    { _framesSkipped++; return; }
                    _currentFrame++;
                    // Wraps to the first frame, so animation loops indefinitely while DoAnimation
                    // is set.
                    if (_currentFrame >= _framesCount) { _currentFrame = 0; }
                    _framesSkipped = 0;
                    CountCurrentFrameRectangle();
                }
            }
        }
        
        protected internal override void OnRender()
        {
            if (_graphics == null) return;
            _graphics.Render(Game);
        }

        /// <summary>
        /// Frame n sits at X = frame X + n * frame width; with 32-pixel frames, frame 3 starts at X
        /// + 96.
        /// </summary>
        private void CountCurrentFrameRectangle()
        {
            // Graphics that are not a Sprite, or are null, throw here and are ignored, leaving the
            // texture rectangle unchanged.
            try
            {
                (_graphics as Sprite).TextureRectangle = new Rectangle(
                    new Vector2(_frameSize.Position.X + _currentFrame * _frameSize.Size.X, _frameSize.Position.Y), _frameSize.Size);
            }
            catch
            { }
        }

        #endregion
    }
}
