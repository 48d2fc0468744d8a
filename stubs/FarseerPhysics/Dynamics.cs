// Stands in for Farseer Physics' world and bodies: dynamic circles move with their velocity and bounce off static edges, nothing more.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    public class Fixture
    {
        public Fixture(Shape shape)
        {
            Shape = shape;
        }

        public Shape Shape { get; private set; }
    }

    public class Body
    {
        public Body(World world, Vector2 position)
        {
            Position = position;
            FixtureList = new List<Fixture>();
            world.BodyList.Add(this);
        }

        public BodyType BodyType { get; set; }

        public Vector2 Position { get; set; }

        public Vector2 LinearVelocity { get; set; }

        public List<Fixture> FixtureList { get; private set; }

        public float Mass { get; set; }

        public float Restitution { get; set; }

        public float Friction { get; set; }

        public float LinearDamping { get; set; }

        public float AngularDamping { get; set; }

        public float Inertia { get; set; }

        public bool FixedRotation { get; set; }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (BodyType != BodyType.Dynamic || Mass <= 0)
                return;

            LinearVelocity += impulse * (1 / Mass);
        }
    }

    public class World
    {
        public World(Vector2 gravity)
        {
            Gravity = gravity;
            BodyList = new List<Body>();
        }

        public Vector2 Gravity { get; set; }

        public List<Body> BodyList { get; private set; }

        /// <summary>
        /// Unlike Farseer, this step moves dynamic bodies only, so kinematic ones stay where they
        /// are, and it tests only each body's first circle against static edges: there are no
        /// contacts between bodies, and no friction, rotation or sleeping.
        /// </summary>
        public void Step(float dt)
        {
            var edges = BodyList.Where(b => b.BodyType == BodyType.Static)
                .SelectMany(b => b.FixtureList.Select(f => Tuple.Create(b, f.Shape as EdgeShape)))
                .Where(t => t.Item2 != null).ToArray();

            foreach (var body in BodyList.Where(b => b.BodyType == BodyType.Dynamic))
            {
                body.LinearVelocity = (body.LinearVelocity + Gravity * dt) * (1 / (1 + dt * body.LinearDamping));
                body.Position += body.LinearVelocity * dt;

                var circle = body.FixtureList.Select(f => f.Shape).OfType<CircleShape>().FirstOrDefault();
                if (circle == null)
                    continue;

                foreach (var edge in edges)
                    Bounce(body, circle.Radius, edge.Item1, edge.Item2);
            }
        }

        private static void Bounce(Body body, float radius, Body edgeBody, EdgeShape edge)
        {
            var d = edge.Vertex2 - edge.Vertex1;
            var lengthSquared = Vector2.Dot(d, d);
            var t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, Vector2.Dot(body.Position - edge.Vertex1, d) / lengthSquared)) : 0;
            var offset = body.Position - (edge.Vertex1 + d * t);
            var distance = (float)Math.Sqrt(Vector2.Dot(offset, offset));
            if (distance >= radius || distance <= 0)
                return;

            var normal = offset * (1 / distance);
            // The whole overlap is removed in one step, whereas Farseer corrects penetration
            // gradually over several steps.
            body.Position += normal * (radius - distance);

            var approach = Vector2.Dot(body.LinearVelocity, normal);
            if (approach < 0)
            {
                var restitution = Math.Max(body.Restitution, edgeBody.Restitution);
                body.LinearVelocity -= normal * ((1 + restitution) * approach);
            }
        }
    }
}
