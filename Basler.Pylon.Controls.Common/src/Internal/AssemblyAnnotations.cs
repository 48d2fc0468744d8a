/*
 * Defines marker attributes that carry at most one value and no behavior of their own. Their
 * AttributeUsage settings decide which members the compiler lets them mark and whether one member
 * may carry them more than once. Stored values are set only by constructors, since every property
 * has a private setter. Three of the MVC markers derive from PathReferenceAttribute, so a search
 * for that base type finds them too.
 */
using System;

// ReSharper disable InheritdocConsiderUsage
namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// AllowMultiple = false makes the compiler reject a second copy on one method or constructor;
    /// Inherited = true lets reflection that asks for inherited attributes see it on overriding
    /// methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)] 
    public sealed class StringFormatMethodAttribute : Attribute 
    {
        /// <summary>
        /// The name is stored as passed; nothing here checks that the marked member has a parameter
        /// of that name.
        /// </summary>
        public StringFormatMethodAttribute([NotNull] string formatParameterName) { FormatParameterName = formatParameterName; }
        [NotNull] public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Parameters only, and at most one copy per parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    // ReSharper restore InheritdocConsiderUsage
}

namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// Indicates whether the marked element should be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of LocalizationRequiredAttribute
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }

        /// <summary>
        /// Initializes new instance of LocalizationRequiredAttribute
        /// </summary>
        public LocalizationRequiredAttribute(bool required) { Required = required; }

        /// <summary>
        /// Gets value indicating whether string variable should be localized
        /// </summary>
        public bool Required { get; private set; }
    }
}

namespace Basler.Pylon.Controls.Common.Internal
{
#pragma warning disable 1591

    // ASP.NET MVC attributes

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// Targets the assembly itself, and AllowMultiple lets one assembly carry several of them
        /// with different strings; the five similar attributes below share these settings.
        /// </summary>
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        public AspMvcMasterLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        public AspMvcViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// Either constructor may be used; only the one taking a string fills AnonymousProperty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcActionAttribute : Attribute
    {
        public AspMvcActionAttribute()
        {
        }

        public AspMvcActionAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        /// <summary>
        /// Private setter: the value can change only inside this class, which sets it only in the
        /// constructor.
        /// </summary>
        [NotNull] public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// Deriving from PathReferenceAttribute makes this a path marker for lookups by base type. Its
    /// own AttributeUsage narrows the targets to parameters, replacing the Parameter and Method
    /// targets it would otherwise take from the base.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcAreaAttribute : PathReferenceAttribute
    {
        public AspMvcAreaAttribute()
        {
        }

        public AspMvcAreaAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull] public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// Same two-constructor shape as AspMvcActionAttribute, with its own AnonymousProperty rather
    /// than one from a shared base.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcControllerAttribute : Attribute
    {
        public AspMvcControllerAttribute()
        {
        }

        public AspMvcControllerAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull] public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// Marker without data: its presence on a parameter is the whole message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Also a PathReferenceAttribute, and its own AttributeUsage repeats the base's Method and
    /// Parameter targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// Unlike the other MVC markers, it may mark classes as well as methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// Path marker like AspMvcPartialViewAttribute, with the same Method and Parameter targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// Unlike the other MVC markers, it may mark properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }

    /// <summary>
    /// Also allowed on fields, and Inherited = true so reflection asking for inherited attributes
    /// finds it on overriding properties.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter,
        Inherited = true)]
    public sealed class HtmlElementAttributesAttribute : Attribute
    {
        /// <summary>
        /// Either constructor works; only the string form sets Name.
        /// </summary>
        public HtmlElementAttributesAttribute()
        {
        }

        public HtmlElementAttributesAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull] public string Name { get; private set; }
    }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter is an HTML attribute value.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter,
        Inherited = true)]
    public sealed class HtmlAttributeValueAttribute : Attribute
    {
        ///<summary>
        /// Init new instance of <see cref="HtmlAttributeValueAttribute"/>
        ///</summary>
        /// <param name="name">Attribute name</param>
        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            // Unlike HtmlElementAttributesAttribute there is no parameterless constructor, so
            // every use must supply a name.
            Name = name;
        }

        /// <summary>
        /// Gets attribute name
        /// </summary>
        [NotNull] public string Name { get; private set; }
    }

    // Razor attributes

    /// <summary>
    /// Razor attribute. Indicates that the marked parameter or method is a Razor section.
    /// Use this attribute for custom wrappers similar to 
    /// System.Web.WebPages.WebPageBase.RenderSection(String, Boolean).
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter,
        Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }

#pragma warning restore 1591
}
