/*
 * Converts a boolean hotspot flag into a brush for WPF bindings: orange when true, light gray
 * otherwise. Converting back always returns null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Wellarex
{
    class HotspotFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a bool.
            bool isHotspot = (bool)value;
            if(isHotspot)
            {
                return new SolidColorBrush(Colors.Orange);
            }
            return new SolidColorBrush(Colors.LightGray);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
