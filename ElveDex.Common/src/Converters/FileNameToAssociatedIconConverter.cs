/*
 * Maps a file path to the icon that IconHelper returns for it. The Type property fixes the file
 * type for every call on this instance, and the icon size comes from the binding parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElveDex.Common.Converters
{
    public class FileNameToAssociatedIconConverter : IValueConverter
    {
        public IconHelper.FileType Type { get; set; }
       
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;

            if (string.IsNullOrWhiteSpace(path))
            {
                // Blank or non-string input asks for the icon of the placeholder name "unknown"
                // instead.
                return IconHelper.GetAssociatedIcon("unknown", GetIconSize(parameter), Type);
            }

            return IconHelper.GetAssociatedIcon(path, GetIconSize(parameter), Type);
        }

        /// <summary>
        /// Accepts either an IconSize value or its name as a string; Enum.TryParse here is
        /// case-sensitive and also accepts numeric text. Anything else falls back to Small.
        /// </summary>
        private IconHelper.IconSize GetIconSize(object parameter)
        {
            if (parameter is IconHelper.IconSize)
            {
                return (IconHelper.IconSize)parameter;
            }
            IconHelper.IconSize iconSize;
            var stringParameter = parameter as string;
            if (stringParameter != null
                && Enum.TryParse(stringParameter, out iconSize))
            {
                return iconSize;
            }

            return IconHelper.IconSize.Small;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
