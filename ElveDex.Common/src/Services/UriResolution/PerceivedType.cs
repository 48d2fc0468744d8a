/*
 * Value type naming the kind of a resource, either one of the predefined Perceived categories
 * exposed as static fields or a custom kind carried as a trimmed string. Equality and hashing
 * combine both parts, so a custom type named "Text" is never equal to PerceivedType.Text, whose
 * category differs.
 */
namespace ElveDex.Common.Services.UriResolution
{
    using System;
    using Catel;

    public struct PerceivedType : IEquatable<PerceivedType>
    {

        public PerceivedType(string customPercievedType)
        {
            if (customPercievedType == null)
            {
                throw new ArgumentNullException("customPercievedType");
            }

            // Whitespace-only input is rejected after the null check, so every custom value has
            // non-empty text.
            if (string.IsNullOrWhiteSpace(customPercievedType))
            {
                throw new ArgumentException("Custom perceived type cannot be an empty string.");
            }

            Perceived = Perceived.Custom;
            // Trimming makes " Foo " and "Foo" equal custom types.
            CustomPerceivedType = customPercievedType.Trim();
        }

        /// <summary>
        /// Private, so the only non-custom values are the static fields, each with a null custom
        /// string.
        /// </summary>
        private PerceivedType(Perceived perceived)
        {
            Perceived = perceived;
            CustomPerceivedType = null;
        }

        public Perceived Perceived { get; }

        public string CustomPerceivedType { get; }

        public bool Equals(PerceivedType other)
        {
            // string.Equals is ordinal and case-sensitive: custom "foo" and "Foo" are different
            // types.
            return Perceived == other.Perceived && string.Equals(CustomPerceivedType, other.CustomPerceivedType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is PerceivedType && Equals((PerceivedType) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the enum value by 397 before the XOR spreads it apart from the
                // string hash; predefined values hash on the enum alone, and unchecked lets the
                // product wrap on overflow.
                return ((int) Perceived * 397) ^ (CustomPerceivedType != null ? CustomPerceivedType.GetHashCode() : 0);
            }
        }

        public static readonly PerceivedType Unspecified = new PerceivedType(Perceived.Unspecified);
        public static readonly PerceivedType Folder = new PerceivedType(Perceived.Folder);
        public static readonly PerceivedType Unknown = new PerceivedType(Perceived.Unknown);
        public static readonly PerceivedType Text = new PerceivedType(Perceived.Text);
        public static readonly PerceivedType Image = new PerceivedType(Perceived.Image);
        public static readonly PerceivedType Audio = new PerceivedType(Perceived.Audio);
        public static readonly PerceivedType Video = new PerceivedType(Perceived.Video);
        public static readonly PerceivedType Compressed = new PerceivedType(Perceived.Compressed);
        public static readonly PerceivedType Document = new PerceivedType(Perceived.Document);
        public static readonly PerceivedType System = new PerceivedType(Perceived.System);
        public static readonly PerceivedType Application = new PerceivedType(Perceived.Application);
        public static readonly PerceivedType GameMedia = new PerceivedType(Perceived.GameMedia);
        public static readonly PerceivedType Contacts = new PerceivedType(Perceived.Contacts);
    }
}
