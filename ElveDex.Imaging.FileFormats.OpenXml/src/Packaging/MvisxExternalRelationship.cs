/*
 * Wraps a System.IO.Packaging relationship that belongs either to a whole package or to one of its
 * parts. It exposes the relationship's id, target URI and type, along with its owner. Two wrappers
 * compare equal when their underlying relationships are equal, so separate wrapper instances
 * around the same relationship can be used as the same key.
 */
using System;
using System.IO.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public sealed class MvisxExternalRelationship : IEquatable<MvisxExternalRelationship>
    {
        readonly MvisxPackage package;
        readonly MvisxPart part;
        readonly PackageRelationship relationship;

        /// <summary>
        /// For a relationship owned by a part, the owning package is read from the part.
        /// </summary>
        internal MvisxExternalRelationship(MvisxPart part, PackageRelationship relationship)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            if (relationship == null)
            {
                throw new ArgumentNullException("relationship");
            }

            this.part = part;
            this.package = part.Package;
            this.relationship = relationship;
        }

        /// <summary>
        /// For a package-level relationship, Part stays null.
        /// </summary>
        internal MvisxExternalRelationship(MvisxPackage package, PackageRelationship relationship)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }
            if (relationship == null)
            {
                throw new ArgumentNullException("relationship");
            }

            this.package = package;
            this.relationship = relationship;
        }

        public string Id { get { return relationship.Id; } }

        public Uri Uri { get { return relationship.TargetUri; } }

        public string RelationshipType { get { return relationship.RelationshipType; } }

        /// <summary>
        /// Null when the relationship was wrapped at package level.
        /// </summary>
        public MvisxPart Part { get { return part; } }

        public MvisxPackage Package { get { return package; } }

        public bool Equals(MvisxExternalRelationship other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality is whatever PackageRelationship.Equals reports for the two wrapped
            // relationships, and the owner fields play no part in it.
            return relationship.Equals(other.relationship);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is MvisxExternalRelationship && Equals((MvisxExternalRelationship)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same relationship hash as Equals, so equal wrappers fall into the same hash
            // bucket.
            return relationship.GetHashCode();
        }

        public static bool operator ==(MvisxExternalRelationship left, MvisxExternalRelationship right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is. Otherwise it calls the Equals(object) override above.
            return Equals(left, right);
        }

        public static bool operator !=(MvisxExternalRelationship left, MvisxExternalRelationship right)
        {
            return !Equals(left, right);
        }
    }
}
