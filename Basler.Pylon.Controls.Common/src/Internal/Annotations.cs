using System;

// ReSharper disable InheritdocConsiderUsage
namespace Basler.Pylon.Controls.Common.Internal
{
    /// <summary>
    /// When applied to a target attribute, specifies a requirement for any type marked
    /// with the target attribute to implement or inherit specific type or types.
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
    /// public class ComponentAttribute : Attribute
    /// { }
    ///  
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent
    /// { }
    /// </code></example>
    [BaseTypeRequired(typeof (Attribute))]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of BaseTypeRequired attribute
        /// </summary>
        /// <param name="baseType">Specifies which types are required</param>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            // Stored as given. This class is itself marked BaseTypeRequired(typeof(Attribute)), so
            // any class carrying it is expected to be an attribute. AllowMultiple lets one class
            // require several base types.
            BaseType = baseType;
        }

        /// <summary>
        /// Gets a type which is required to be inherited or implemented
        /// </summary>
        [NotNull] public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol is public API
    /// and is therefore treated as used.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Initializes the instance of PublicAPIAttribute class
        /// </summary>
        public PublicAPIAttribute()
        { }

        /// <summary>
        /// Initializes the instance of PublicAPIAttribute class
        /// </summary>
        /// <param name="comment">The comment indicating the reason this element is public</param>
        public PublicAPIAttribute([NotNull] string comment)
        {
            // Only this constructor sets Comment. MeansImplicitUse keeps analysis from reporting
            // members marked PublicAPI as unused, even when nothing in this assembly calls them.
            Comment = comment;
        }

        /// <summary>
        /// The comment part
        /// </summary>
        [NotNull]
        public string Comment { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked delegate parameter is invoked
    /// during the execution of the method and not stored for later use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    { }


    /// <summary>
    /// Indicates that the marked method does not make any observable state changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    { }

    /// <summary>
    /// Indicates that the value of the marked element could never be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked attribute makes the symbol it marks count as used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MeansImplicitUseAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked parameter is a path to a file or folder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public class PathReferenceAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked method raises PropertyChanged for the property named by its argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute { }

    // ReSharper restore InheritdocConsiderUsage
}
