/*
 * Grid snake logic with no drawing: a head and a list of trailing body parts move one cell per
 * Update on a board that wraps at every edge. Each Update first checks the head's current cell. If
 * the apple is there, the body grows and the apple moves; if a body part is there, OnGameOver is
 * raised. It then applies the requested turn and moves. Move shifts each body part into the state
 * of the part ahead of it and the first part into the head's old state, so the body follows the
 * head's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Snake
{
    public class SnakeEngine
    {
        public enum Direction { None, Up, Down, Left, Right }

        public struct Point
        {
            public int X;
            public int Y;

            public Point(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }

            public static bool operator ==(Point p1, Point p2)
            {
                return (p1.X == p2.X) && (p1.Y == p2.Y);
            }

            public static bool operator !=(Point p1, Point p2)
            {
                return (p1.X != p2.X) || (p1.Y != p2.Y);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override string ToString()
            {
                return "X: " + X + " Y: " + Y;
            }
        }

        /// <summary>
        /// Direction is the heading the part had when it was the head. NewBody uses it to place a
        /// new tail behind the last part.
        /// </summary>
        public struct BodyPart
        {
            public Point Position;
            public Direction Direction;

            public BodyPart(Point position, Direction direction)
            {
                this.Position = position;
                this.Direction = direction;
            }
        }

        public BodyPart Head { get { return _head; } }
        public List<BodyPart> Body { get { return _body; } }

        public Point ApplePosition { get { return _applePosition; } }

        public int EatenApples { get { return _eatenApples; } }

        public int Width { get { return _width; } }
        public int Height { get { return _height; } }

        Random _randomizer = new Random();

        BodyPart _head;
        List<BodyPart> _body = new List<BodyPart>();

        Point _applePosition;

        /// <summary>
        /// These defaults are replaced by the constructor.
        /// </summary>
        int _width = 10; 
        int _height = 20;

        int _eatenApples = 0;

        public event EventHandler OnGameOver;
        public event EventHandler OnAppleEat;

        /// <summary>
        /// Random.Next excludes its upper bound, so the head lands in 0..width-1 by 0..height-1 and
        /// its heading is one of Up..Right, never None. The body starts empty.
        /// </summary>
        public SnakeEngine(int width, int height)
        {
            _width = width;
            _height = height;
            _head = new BodyPart(new Point(_randomizer.Next(0, width), _randomizer.Next(0, height)), (Direction)_randomizer.Next(1, 5));
            NewApple();
        }

        public void Update(Direction newDirection)
        {
            // Collision is checked at the head position left by the previous Move, before turning.
            // The method does not return after OnGameOver, so the snake still turns and moves in
            // this call.
            if (CheckCollision())
            {
                if (this.OnGameOver != null) OnGameOver(this, EventArgs.Empty);
            }

            if (newDirection != Direction.None)
            {
                // A direct reversal is ignored: while heading Left, a Right request keeps Left.
                // None keeps the current heading.
                if (newDirection != FlipDirection(_head.Direction))
                {
                    _head.Direction = newDirection;
                }
            }

            Move();
        }

        private bool CheckCollision()
        {
            if (_applePosition == _head.Position)
            {
                _eatenApples++;
                NewBody();
                NewApple();
                if (this.OnAppleEat != null) OnAppleEat(this, EventArgs.Empty);
            }
            // Runs after any growth step, so a part just added by NewBody is checked too.
            foreach (BodyPart part in _body)
            {
                if (part.Position == _head.Position) return true;
            }
            return false;
        }

        private void Move()
        {
            // Walks from the tail so each part copies the one ahead before that one is
            // overwritten. Part 0 then takes the head's old position and heading.
            if (_body.Count > 0)
            {
                for (int i = _body.Count - 1; i > 0; i--)
                {
                    _body[i] = _body[i - 1];
                }
                _body[0] = _head;
            }

            switch (_head.Direction)
            {
                case Direction.Up:
                    _head.Position.Y--;
                    break;
                case Direction.Down:
                    _head.Position.Y++;
                    break;
                case Direction.Left:
                    _head.Position.X--;
                    break;
                case Direction.Right:
                    _head.Position.X++;
                    break;
            }

            // For example, with width 10 and the head at X 9 moving Right, X becomes 10 and wraps
            // to 0.
            AdjustBodyPart(ref _head);
        }

        private void NewApple()
        {
            // Head plus body covering width*height cells means the board is full. OnGameOver is
            // raised before the pick, and the loop below still runs.
            if (_body.Count + 1 >= _width * _height) // 1 for head
            {
                if (this.OnGameOver != null) OnGameOver(this, EventArgs.Empty); //Zakończenie gry
            }
            // Avoids the head cell and, while the board has a free cell, the body cells.
            do
            {
                _applePosition = new Point(_randomizer.Next(0, _width), _randomizer.Next(0, _height));
            }while(_applePosition == _head.Position || (_body.Count + 1 < _width * _height && _body.Exists(part => part.Position == _applePosition)));
        }

        private void NewBody()
        {
            // Copies the tail, or the head when the body is empty, and steps it one cell against
            // its heading. A tail at (3, 4) heading Up gives a new part at (3, 5), also heading
            // Up.
            BodyPart part = new BodyPart();
            if (_body.Count <= 0)
            {
                part = _head;
            }
            else
            {
                part = _body[_body.Count - 1];
            }
            switch (part.Direction)
            {
                case Direction.Up:
                    part.Position.Y++;
                    break;
                case Direction.Down:
                    part.Position.Y--;
                    break;
                case Direction.Left:
                    part.Position.X++;
                    break;
                case Direction.Right:
                    part.Position.X--;
                    break;
            }
            AdjustBodyPart(ref part);
            _body.Add(part);
        }

        /// <summary>
        /// Wraps a one-cell overshoot on each axis: -1 becomes the last index and width or height
        /// becomes 0. Move and NewBody only ever step one cell.
        /// </summary>
        private void AdjustBodyPart(ref BodyPart part)
        {
            if (part.Position.X < 0)
            {
                part.Position.X = _width - 1;
            }
            else if (part.Position.X >= _width)
            {
                part.Position.X = 0;
            }

            if (part.Position.Y < 0)
            {
                part.Position.Y = _height - 1;
            }
            else if (part.Position.Y >= _height)
            {
                part.Position.Y = 0;
            }
        }

        /// <summary>
        /// Gives the opposite heading, used to reject reversals. None maps to None.
        /// </summary>
        private Direction FlipDirection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Up:      return Direction.Down;
                case Direction.Down:    return Direction.Up;
                case Direction.Left:    return Direction.Right;
                case Direction.Right:   return Direction.Left;
                default:                return Direction.None;
            }
        }
    }
}
