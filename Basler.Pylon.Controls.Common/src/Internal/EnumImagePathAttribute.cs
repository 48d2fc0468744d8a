using System;

namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// Attribute holding the image path per single enum member
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
    internal class EnumImagePathAttribute : Attribute
    {
        private readonly string imageFileName;

        /// <summary>
        /// At most one per enum or enum member, since AllowMultiple is false. The file name is
        /// stored unchecked.
        /// </summary>
        public EnumImagePathAttribute(string imageFileName)
        {
            this.imageFileName = imageFileName;
        }

        public string ImageFileName { get { return imageFileName; } }
    }
}
