namespace Basler.Pylon.Controls.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Common;

    /// <summary>
    /// A converter to convert visibilities of stream controller buttons to place it in grid places.
    /// </summary>
    public class StreamControllerRegionVisibilityToPositionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts stream controller button visibilities to displaying buttons in grid cell places.
        /// </summary>
        /// <param name="values">Boolean values responsible for stream controller visibilities. Values order: start, stop, record, number in frame.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Definition type.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Position of grid cell.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a StreemControllerGroupType. The values must be four booleans
            // in the order start, stop, record, number in frame, or the casts throw.
            var groupParameter = (StreemControllerGroupType)parameter;

            var startVisibility = (bool)values[0];
            var stopVisibility = (bool)values[1];
            var recordVisibility = (bool)values[2];
            var numberInFrameVisibility = (bool)values[3]; 

            switch (groupParameter)
            {
                case StreemControllerGroupType.Zoom:
                    {
                        // Start visible with number in frame visible gives 2. Start visible
                        // without number in frame gives 4. Neither start nor stop visible gives 0.
                        if (startVisibility || stopVisibility)
                        {
                            if (numberInFrameVisibility)
                            {
                                return 2;
                            }
                            return 4;
                        }
                        return 0;
                    }
                case StreemControllerGroupType.Record:
                    {
                        // The record group gets 4 when any of start, stop or record is shown,
                        // otherwise 0.
                        if (startVisibility || stopVisibility || recordVisibility)
                        {
                            return 4;
                        }
                        return 0;
                    }
                default:
                    {
                        // Other group types always get 0.
                        return 0;
                    }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
