namespace ElveDex.Common.Services.UriResolution
{
    using System;

    /// <summary>
    ///     Describes a parameter supported by an URI Provider.
    /// </summary>
    public class UriParameterInfo
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UriParameterInfo" /> class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="type">The type of the parameter.</param>
        /// <param name="isRequired">
        ///     Specifies whether the parameter is required.
        ///     In such case it should be always specified when generating new Uri.
        /// </param>
        public UriParameterInfo(string name, Type type, bool isRequired)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Checked after the null check so that null yields ArgumentNullException and blank
            // text yields ArgumentException.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("The name cannot be an empty string.", "name");
            }

            Name = name;
            Type = type;
            IsRequired = isRequired;
        }

        /// <summary>
        ///     Gets the name of the parameter.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the type of the parameter.
        /// </summary>
        public Type Type { get; }

        /// <summary>
        ///     Gets a value specifying whether the parameter is required.
        ///     In such case it should be always specified when generating new Uri.
        /// </summary>
        public bool IsRequired { get; }
    }
}
