/*
 * Pure overlap tests between rectangles and circles, plus tests for whether a point lies inside
 * one; no method keeps state or calls another here.
 */
using System;
using Smart2DGameFramework;

namespace Smart2DGameFramework.Physics
{
    public static class SimpleCollision
    {
        public static bool Check(Rectangle r1, Rectangle r2)
        {
            // Overlap on an axis needs the larger start to be strictly below the smaller end, so
            // edges that only touch miss: X spans 0..10 and 10..20 give 10 < 10, false.
            return Math.Max(r1.Position.X, r2.Position.X) < Math.Min(r1.Right, r2.Right) &&
                   Math.Max(r1.Position.Y, r2.Position.Y) < Math.Min(r1.Bottom, r2.Bottom);
        }
        public static bool Check(Circle c1, Circle c2)
        {
            // Tangent circles count as colliding because of <=.
            return GameMath.PointDistance(c1.Center, c2.Center) <= c1.Radius + c2.Radius;
        }
        /// <summary>
        /// Strict comparisons mean a circle touching a side exactly does not collide.
        /// </summary>
        public static bool Check(Rectangle rectangle, Circle circle)
        {
            // Both bounds are widened by the radius, so a circle overlapping any side collides.
            return rectangle.Left - circle.Radius < circle.Position.X && circle.Position.X < rectangle.Right + circle.Radius && 
                   rectangle.Top - circle.Radius < circle.Position.Y && circle.Position.Y < rectangle.Bottom + circle.Radius;
        }
        public static bool IsPointInside(Rectangle rectangle, Vector2 point)
        {
            // Edges are inclusive here, unlike the rectangle overlap test.
            return point.X >= rectangle.Left && point.X <= rectangle.Right &&
                   point.Y >= rectangle.Top  && point.Y <= rectangle.Bottom;
        }
        public static bool IsPointInside(Circle circle, Vector2 point)
        {
            // A point exactly on the rim counts as inside.
            return GameMath.PointDistance(circle.Center, point) <= circle.Radius;
        }
    }
}
