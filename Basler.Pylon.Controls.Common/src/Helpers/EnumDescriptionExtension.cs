/*
 * Reads metadata attached to enum members through reflection: the DescriptionAttribute text, an
 * image file name and an image resource key, each looked up on the member's field. It also offers
 * the reverse lookup from description text to numeric value. The dictionary and key-value helpers
 * build on GetDescription and fall back to the member name, so lists can show readable labels
 * keyed by the enum value itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Basler.Pylon.Controls.Common.Internal;

namespace Basler.Pylon.Controls.Common.Helpers
{
    public static class EnumDescriptionExtension
    {
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // The field name comes from ToString, so the lookup targets the single named member;
            // its description replaces the name only when the field carries the attribute.
            var descriptionText = value.ToString();
            var fieldInfo = value.GetType().GetField(descriptionText);

            var attributes =
                (DescriptionAttribute[]) fieldInfo.GetCustomAttributes(typeof (DescriptionAttribute), false);

            if (attributes.Length > 0)
                descriptionText = attributes[0].Description;

            return descriptionText;
        }

        /// <summary>
        /// Scans the type's fields for a DescriptionAttribute whose text equals description exactly
        /// (case-sensitive) and returns the first match's value as int; 0 means no match, which a
        /// caller cannot tell apart from a member whose value is 0.
        /// </summary>
        public static int GetEnumFromDescription(this string description, Type enumType)
        {
            // GetFields also yields the enum's instance backing field, but that field has no
            // DescriptionAttribute and is skipped.
            foreach (var field in enumType.GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field,
                    typeof (DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                    if (attribute.Description == description)
                        return (int) field.GetValue(null);
            }
            return 0;
        }

        /// <summary>
        /// Uses the same field lookup as GetDescription, but returns null instead of the name when
        /// the member has no EnumImagePathAttribute; only the first attribute counts.
        /// </summary>
        public static string GetImageFileName(this Enum value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            var imageFileName = value.ToString();
            var fieldInfo = value.GetType().GetField(imageFileName);

            var attributes =
                (EnumImagePathAttribute[]) fieldInfo.GetCustomAttributes(typeof (EnumImagePathAttribute), false);

            if (attributes.Length > 0)
            {
                var path = attributes[0].ImageFileName;
                return path;
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetImageFileName for EnumImageResourceKeyAttribute and returns null when the
        /// member has none.
        /// </summary>
        public static string GetImageResourceKey(this Enum value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            var resourceKey = value.ToString();
            var fieldInfo = value.GetType().GetField(resourceKey);

            var attributes =
                (EnumImageResourceKeyAttribute[])
                    fieldInfo.GetCustomAttributes(typeof (EnumImageResourceKeyAttribute), false);

            if (attributes.Length > 0)
            {
                var key = attributes[0].ResourceKey;
                return key;
            }

            return null;
        }

        public static Dictionary<Enum, string> ToDictionaryWithDescription(this Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Enum.GetValues lists every declared value; if two member names share one value, both
            // box to equal keys and ToDictionary throws on the duplicate.
            var enums = Enum.GetValues(type);

            return enums.Cast<Enum>()
                .Select(e => e.ToKeyValueWithDescription())
                .ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value);
        }

        public static Dictionary<Enum, string> ToDictionaryWithDescription(this IEnumerable<Enum> list)
        {
            if(list == null)
                throw new ArgumentNullException("list");

            // Duplicate entries in list throw the same way, since each entry becomes a key.
            return list.Select(e => e.ToKeyValueWithDescription())
                .ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value);
        }

        public static KeyValuePair<Enum, string> ToKeyValueWithDescription(this Enum @enum)
        {
            if (@enum == null)
                throw new ArgumentNullException("Enumeration");

            var description = @enum.GetDescription();
            // GetDescription already falls back to the member name, so the name branch below is
            // reached only when a DescriptionAttribute holds empty or whitespace text.
            if (!string.IsNullOrWhiteSpace(description))
                return new KeyValuePair<Enum, string>(@enum, description);

            var name = Enum.GetName(@enum.GetType(), @enum);
            return new KeyValuePair<Enum, string>(@enum, name);
        }

        public static IList<TEnum> ToListOfMembers<TEnum>()
        {
            // Check just to make sure
            var type = typeof (TEnum);
            // TEnum has no enum constraint, so this runtime check rejects other types; the result
            // follows Enum.GetValues order, which sorts by underlying value.
            if (!type.IsEnum)
                throw new ArgumentException("The type TEnum must be an enumeration.");

            var enums = Enum.GetValues(type);
            return enums.Cast<TEnum>().ToList();
        }
    }
}
