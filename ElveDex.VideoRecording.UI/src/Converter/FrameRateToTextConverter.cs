/*
 * Turns a float frame rate into display text for WPF bindings, showing a localized "based on
 * source" text, looked up once in the constructor through Catel's language service, for any value
 * not above zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Catel.IoC;
using Catel.Services;


namespace ElveDex.VideoRecording.UI.Converter
{
    public class FrameRateToTextConverter : IValueConverter
    {
        #region Fields
        private readonly string textOfBasedOnSource;
        #endregion

        #region Constructor, destructor
        public FrameRateToTextConverter()
        {
            var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
            var nameOfThisAssembly = GetType().Assembly.GetName().Name;
            // The key has the form "<assembly name>:Resources:BasedOnSource".
            string keyOfBasedOnSource =
                string.Join(":", new string[] { nameOfThisAssembly, "Resources", "BasedOnSource" });
            textOfBasedOnSource = languageService.GetString(keyOfBasedOnSource);
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Unboxing requires a boxed float; any other boxed type throws InvalidCastException.
            var numericValue = (float) value;
            // The negated test also catches NaN: 0, -1 and NaN give the localized text, while
            // 29.97 gives "29.97".
            if (!(numericValue > 0))
            {
                return textOfBasedOnSource;
            }
            return string.Format("{0}", numericValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
