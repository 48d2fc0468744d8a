// Stands in for Farseer Physics' collision shapes: circles and edges, holding only their geometry.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        public float Radius { get; set; }
    }

    public class CircleShape : Shape
    {
        public CircleShape(float radius)
        {
            Radius = radius;
        }
    }

    public class EdgeShape : Shape
    {
        public EdgeShape(Vector2 start, Vector2 end)
        {
            Vertex1 = start;
            Vertex2 = end;
        }

        public Vector2 Vertex1 { get; private set; }

        public Vector2 Vertex2 { get; private set; }
    }
}
