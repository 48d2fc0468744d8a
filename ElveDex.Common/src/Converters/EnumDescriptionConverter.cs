/*
 * Turns an enum value into display text, or a collection of enum values into a dictionary from
 * each value to its text. With a non-blank string parameter, the text comes from the language
 * service resolved through Catel's ServiceLocator. The parameter then serves as a key template,
 * where {0} is the enum type name and {1} the value. Without it, the ToDictionaryWithDescription
 * and ToLocalizedDescription extensions supply the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Catel.IoC;
using Catel.Services;
using Catel.Windows;
using ElveDex.Common.Exceptions;
using ElveDex.Common.Extensions;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class EnumDescriptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable items = value as IEnumerable;

            if (items != null)
            {
                string keyTemplate = parameter as string;

                if (!string.IsNullOrWhiteSpace(keyTemplate))
                {
                    IEnumerable<Enum> list = items.Cast<Enum>();
                    var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
                    // GetElementType yields the enum type only for an array, so the template path
                    // expects an array; ToDictionary also needs the items to be distinct.
                    var enumType = value.GetType().GetElementType().Name;
                    return list.ToDictionary(x => x, x =>
                    {
                        var languageKey = string.Format(keyTemplate, enumType, x);
                        return languageService.GetString(languageKey, CultureInfo.CurrentUICulture);
                    });
                }
                return items.Cast<Enum>().ToDictionaryWithDescription();
            }
            if (value is Enum)
            {
                string keyTemplate = parameter as string;
                if (!string.IsNullOrWhiteSpace(keyTemplate))
                {
                    var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
                    var enumType = value.GetType().Name;
                    // Example: template "Enum_{0}_{1}" with LineStyle.Dot looks up the key
                    // "Enum_LineStyle_Dot".
                    var languageKey = string.Format(keyTemplate, enumType, value);
                    return languageService.GetString(languageKey, CultureInfo.CurrentUICulture);
                }
                return (value as Enum).ToLocalizedDescription();
            }

            // Values that are neither enumerable nor enums pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
