// Stands in for XNA's Microsoft.Xna.Framework.Vector2 (Farseer's non-XNA build carries its own copy): a 2D vector.
namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }

        public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.X * f, v.Y * f); }

        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
    }
}
