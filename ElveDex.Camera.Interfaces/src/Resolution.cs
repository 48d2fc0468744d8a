using System;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Each video/image resolution is represented by width and height
    /// </summary>
    public sealed class Resolution : IResolution
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution" /> class.
        /// </summary>
        /// <param name="width">Resolution width.</param>
        /// <param name="height">Resolution height.</param>
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Video Resolution width
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Video Resolution height
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        ///  Serves as a hash function for this type.
        /// </summary>
        /// <returns> A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply wrap instead of throwing. Example: 1920 x 1080 gives
                // 761160 ^ 1080.
                return (Width * 397) ^ Height;
            }
        }

        /// <summary>
        /// strings the representation of the object according to format Width x Height
        /// </summary>
        /// <returns> A string that represents the current System.Object.</returns>
        public override string ToString()
        {
            // Parse reads this format back, as it splits on 'x' and int.Parse skips the spaces
            // around each number.
            return string.Format(@"{0} x {1}", Width, Height);
        }

        /// <summary>
        /// parses resolution in Width x Height forma
        /// </summary>
        /// <param name="resolution">resolution</param>
        /// <returns>minted Resolution representation</returns>
        public static Resolution Parse(string resolution)
        {
            if (string.IsNullOrEmpty(resolution))
            {
                // ArgumentException here takes "resolution" as the message text, not as the
                // parameter name.
                throw new ArgumentException("resolution");
            }

            // Only lower-case 'x' splits, so "640X480" fails. Number parts that do not parse throw
            // FormatException.
            var splitted = resolution.Split('x');
            
            if (splitted.Length != 2)
            {
                throw new ArgumentException("resolution");
            }

            return new Resolution(int.Parse(splitted[0]), int.Parse(splitted[1]));
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type check; the class is sealed, so only another Resolution can match.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((Resolution)obj);
        }

        private bool Equals(Resolution other)
        {
            return this.Width == other.Width && this.Height == other.Height;
        }
    }
}
