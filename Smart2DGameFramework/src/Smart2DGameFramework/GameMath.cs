using System;

namespace Smart2DGameFramework
{
    /// <summary>
    /// Movement helpers. Directions are in degrees: 0 points right and 90 points up on the screen,
    /// where y grows downward, so a direction's y part is -sin.
    /// </summary>
    public static class GameMath
    {
        private const double DegToRad = Math.PI / 180.0;

        public static float CountSpeed(float horizontalSpeed, float verticalSpeed)
        {
            return (float)Math.Sqrt(horizontalSpeed * horizontalSpeed + verticalSpeed * verticalSpeed);
        }

        public static float CountSpeed(Vector2 velocity) { return CountSpeed(velocity.X, velocity.Y); }

        /// <summary>
        /// Direction of the movement vector in [0, 360); a still vector gives 0.
        /// </summary>
        public static float CountDirection(float horizontalSpeed, float verticalSpeed)
        {
            return AdjustDirection((float)(Math.Atan2(-verticalSpeed, horizontalSpeed) / DegToRad));
        }

        public static float CountDirection(Vector2 velocity) { return CountDirection(velocity.X, velocity.Y); }

        public static void CountHVSpeed(float speed, float direction, out float horizontalSpeed, out float verticalSpeed)
        {
            Vector2 v = LengthDir(speed, direction);
            horizontalSpeed = v.X;
            verticalSpeed = v.Y;
        }

        public static Vector2 CountVelocity(float speed, float direction) { return LengthDir(speed, direction); }

        public static Vector2 LengthDir(float length, float direction)
        {
            return new Vector2((float)(length * Math.Cos(direction * DegToRad)), (float)(-length * Math.Sin(direction * DegToRad)));
        }

        public static float FlipDirection(float direction) { return AdjustDirection(direction + 180); }

        /// <summary>
        /// Brings any angle into [0, 360).
        /// </summary>
        public static float AdjustDirection(float direction)
        {
            direction %= 360;
            if (direction < 0) direction += 360;
            return direction >= 360 ? 0 : direction;
        }

        public static float PointDistance(Vector2 a, Vector2 b) { return CountSpeed(b - a); }

        public static float RandomFloat(Random random, float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
