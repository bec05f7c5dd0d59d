namespace Smart2DGameFramework
{
    /// <summary>
    /// Declares functionality of objects that can have shape.
    /// </summary>
    public interface IShape
    {
        /// <summary>
        /// Implementers decide which pairs of shape types they can test.
        /// </summary>
        bool Intersects(IShape other);
        bool IsPointInside(Vector2 point);
    }

    /// <summary>
    /// Declares functionality of objects that implements adjust of position, rotation and scale.
    /// </summary>
    public interface ITransformable
    {
        Vector2 Position { get; set; }
        float   Rotation { get; set; }
        Vector2 Scale    { get; set; }
        /// <summary>
        /// Origin is the pivot point for both rotation and scaling.
        /// </summary>
        Vector2 Origin   { get; set; }
    }
}
