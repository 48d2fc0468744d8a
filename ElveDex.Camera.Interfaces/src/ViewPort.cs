/*
 * Immutable integer rectangle compared by value: viewports with equal X, Y, Width and Height are
 * equal and produce equal hash codes.
 */
namespace ElveDex.Camera.Interfaces
{
    public class ViewPort
    {
        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public ViewPort(int x, int y, int widht, int heigt)
        {
            X = x;
            Y = y;
            Width = widht;
            Height = heigt;
        }

        public override bool Equals(object obj)
        {
            // Null, or an object that is not a ViewPort, fails the cast and compares unequal.
            var other = obj as ViewPort;
            if (other == null)
            {
                return false;
            }

            return other.X == this.X && other.Y == this.Y && other.Width == this.Width && other.Height == this.Height;
        }

        public override int GetHashCode()
        {
            // The anonymous type's hash code combines the same four values that Equals compares.
            return new {X, Y, Width, Height}.GetHashCode();
        }
    }
}
