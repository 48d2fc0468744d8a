// Stands in for Farseer Physics' BodyFactory: makes edge and circle bodies in a world.
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateEdge(World world, Vector2 start, Vector2 end)
        {
            var body = new Body(world, new Vector2(0, 0));
            body.FixtureList.Add(new Fixture(new EdgeShape(start, end)));
            return body;
        }

        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            var body = new Body(world, position);
            body.FixtureList.Add(new Fixture(new CircleShape(radius)));
            // Set whatever the body type, while Farseer keeps a static body's mass at zero.
            body.Mass = density * (float)System.Math.PI * radius * radius;
            return body;
        }
    }
}
