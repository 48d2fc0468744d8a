// Stands in for SharpShell's registration attributes: the file association that regasm writes.
using System;

namespace SharpShell.Attributes
{
    /// <summary>
    /// Only ClassOfExtension is defined in this stub; SharpShell's enum has more association types.
    /// </summary>
    public enum AssociationType
    {
        ClassOfExtension
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations;
        }

        public AssociationType AssociationType { get; }
        public string[] Associations { get; }
    }
}
