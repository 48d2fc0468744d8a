/*
 * Runs a gravity-free 2D physics world, from the Farseer engine, in which randomly sized circles
 * move inside a rectangle of four static edges. Zero friction and damping on the cells, plus
 * restitution 1, keep them moving. The owner calls Step once per frame and reads positions and
 * radii scaled to display units. SetDisplayUnitToSimUnitRatio must be called first; until then the
 * ratio is 0 and every position and radius comes out as zero.
 */
namespace ElveDex.Camera.Emulator.Cells
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using FarseerPhysics.Dynamics;
    using FarseerPhysics.Factories;
    using Microsoft.Xna.Framework;

    internal class CellsSimulation
    {
        #region Fields
        private readonly List<Body> cells;
        private float unitRatio;
        private readonly World world;
        #endregion

        public CellsSimulation(float width, float height, int cellCount)
        {
            // A zero gravity vector, so the cells move only by their initial impulses and
            // collisions.
            this.world = new World(new Vector2(0, 0));
            CreateBorders(this.world, width, height);
            this.cells = this.CreateCells(this.world, cellCount, width, height);
        }

        public void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            this.unitRatio = displayUnitsPerSimUnit;
        }

        public void Step(float dt)
        {
            this.world.Step(dt);
        }

        public IEnumerable<Tuple<Point, float>> GetCurrentCellPositions()
        {
            // ToArray takes a snapshot, so later Steps don't change what the caller enumerates.
            // Each cell body is created with a single circle fixture, so FixtureList[0] holds its
            // radius.
            return
                this.cells.Select(
                    body =>
                    Tuple.Create(
                        new Point(
                            this.ToDisplayUnits(body.Position.X), this.ToDisplayUnits(body.Position.Y)),
                        this.ToDisplayUnits(body.FixtureList[0].Shape.Radius))).ToArray();
        }

        public float ToDisplayUnits(float simUnits)
        {
            return simUnits * this.unitRatio;
        }

        /// <summary>
        /// The edges trace the rectangle from (0,0) to (width,height): left, top, bottom and right.
        /// </summary>
        private void CreateBorders(World world, float width, float height)
        {
            CreateBorder(world, new Vector2(0, 0), new Vector2(0, height));
            CreateBorder(world, new Vector2(0, 0), new Vector2(width, 0));
            CreateBorder(world, new Vector2(width, height), new Vector2(0, height));
            CreateBorder(world, new Vector2(width, height), new Vector2(width, 0));
        }

        private void CreateBorder(World world, Vector2 point1, Vector2 point2)
        {
            var border = BodyFactory.CreateEdge(world, point1, point2);
            border.BodyType = BodyType.Static;
            // Restitution 1 makes cells rebound off the walls without losing speed.
            border.Restitution = 1;
            border.Friction = 0;
            border.AngularDamping = 0;
            border.LinearDamping = 1;
            border.Inertia = 0;
        }

        private List<Body> CreateCells(World world, int cellCount, float width, float height)
        {
            var random = new Random();
            var cells = new List<Body>();
            for (var i = 0; i < cellCount; i++)
            {
                // Radius is uniform in [0.8, 1.2) simulation units.
                var radius = (float)((random.NextDouble() * 0.4) + 0.8);
                // Each centre lies at least 1 unit in from every wall. For a width of 40, x falls
                // in [1, 39).
                var position = new Vector2(
                    (float)(1 + ((width - 2) * random.NextDouble())),
                    (float)(1 + ((height - 2) * random.NextDouble())));
                var cell = BodyFactory.CreateCircle(world, radius, 1, position);
                cell.BodyType = BodyType.Dynamic;
                // Each impulse component lies in (-10, 10]. The impulse is applied before Mass is
                // overwritten below, so the resulting velocity depends on the mass the body has at
                // this point.
                cell.ApplyLinearImpulse(new Vector2(
                    (float)(10 * (1 - (2 * random.NextDouble()))), (float)(10 * (1 - (2 * random.NextDouble())))));
                // Mass scales with the square of the radius; for example, radius 1.2 gives 1.44.
                cell.Mass = radius * radius;
                // Fixed rotation keeps collisions from spinning cells, so all collision energy
                // stays in linear motion.
                cell.FixedRotation = true;
                cell.Friction = 0;
                cell.Restitution = 1;
                cell.Inertia = 0;
                cell.LinearDamping = 0;
                cell.AngularDamping = 0;
                cells.Add(cell);
            }

            return cells;
        }
    }
}
