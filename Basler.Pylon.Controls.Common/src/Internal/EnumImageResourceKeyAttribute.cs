using System;

namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// Attribute holding the image resource key per single enum member
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
    internal class EnumImageResourceKeyAttribute : Attribute
    {
        private readonly string resourceKey;

        /// <summary>
        /// At most one key per enum or enum member. The key is stored as given, without checking
        /// that the resource exists.
        /// </summary>
        public EnumImageResourceKeyAttribute(string resourceKey)
        {
            this.resourceKey = resourceKey;
        }

        public string ResourceKey { get { return resourceKey; } }
    }
}
