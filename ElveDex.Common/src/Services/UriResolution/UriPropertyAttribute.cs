namespace ElveDex.Common.Services.UriResolution
{
    using System;

    /// <summary>
    ///     Describes additional options for UriProviderBase when converting a model to dictionary and back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class UriPropertyAttribute : Attribute
    {
        /// <summary>
        ///     Overrides the original name of the property with custom value.
        /// </summary>
        /// <value>The name of the property.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Specifies if this key is required
        /// </summary>
        /// <value><c>true</c> if this instance is required; otherwise, <c>false</c>.</value>
        /// <remarks>
        ///     If this is set to true and <see cref="IUriProvider.ParseUri" /> doesn't find the key in the URL, it will fail.
        /// </remarks>
        public bool IsRequired { get; set; }
    }
}
