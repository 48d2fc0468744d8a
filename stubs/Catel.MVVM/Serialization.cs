// Stand-in for Catel's serialization attributes (Catel.Runtime.Serialization).
namespace Catel.Runtime.Serialization
{
    using System;

    /// <summary>
    /// Marks a property that is not registered in the property bag but is still serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IncludeInSerializationAttribute : Attribute
    {
    }
}
