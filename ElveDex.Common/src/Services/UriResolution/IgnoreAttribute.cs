namespace ElveDex.Common.Services.UriResolution
{
    using System;

    /// <summary>
    ///     Describes a property that should be ignored during conversion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
        /// <summary>
        /// Marking a property with the plain attribute excludes it; passing false keeps it
        /// included.
        /// </summary>
        public IgnoreAttribute()
            : this(true) {}

        public IgnoreAttribute(bool ignore)
        {
            Ignore = ignore;
        }

        public bool Ignore { get; }
    }
}
