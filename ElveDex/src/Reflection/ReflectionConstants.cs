/*
 * Holds the two product name constants and two assembly-level attributes. One attribute carries a
 * product description and the other a specification version, each as a plain string. Neither
 * attribute may be placed on anything but an assembly.
 */
using System;

namespace ElveDex.Common.Reflection
{
    /// <summary>
    /// Product names shown in the assembly information; the QA name marks builds with QA_MODE.
    /// </summary>
    public static class ReflectionConstants
    {
        public const string ProductName = "ElveDex";
        public const string ProductNameQa = "ElveDex QA";
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ProductDescriptionAttribute : Attribute
    {
        public ProductDescriptionAttribute(string description)
        {
            this.Description = description;
        }

        /// <summary>
        /// A get-only property, so the value is fixed once the attribute is constructed.
        /// </summary>
        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class SpecificationVersionAttribute : Attribute
    {
        public SpecificationVersionAttribute(string version)
        {
            this.Version = version;
        }

        /// <summary>
        /// Stored exactly as the string given, without parsing it as a version number.
        /// </summary>
        public string Version { get; }
    }
}
