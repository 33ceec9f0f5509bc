/*
 * Turns a metric value into a cell background brush: OrangeRed when the value is above the stored
 * threshold for the metric given as the converter parameter, LightGray otherwise. The thresholds
 * are read from MetricThresholds on every call, so a binding evaluated after they change uses the
 * new limits. Only conversion toward the view is supported, and ConvertBack returns null.
 */
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using System;
using System.Windows.Media;

namespace Wellarex
{
/// <summary>
/// Used one-way as the converter of the grid cells' background binding; the parameter must be a
/// boxed MetricsEnum.
/// </summary>
public class MetricFormatConverter : System.Windows.Data.IValueConverter
{


    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        float doubleValue = 0.0f;
        // Holds a float despite its name; an int input is widened to float before the comparisons.
        float intValue = 0;
        // Only LCOM is compared as a float. Every other metric uses the int path, so its value
        // must be a boxed int or a boxed float; a boxed float feeds both paths.
        if (value is float)
        {
            doubleValue = (float)value;
            intValue = doubleValue;
        }
        else
        {
            // A null value or any boxed type other than float or int makes this unboxing throw.
            intValue = (int)value;
        }
        // The cast throws if parameter is not a boxed MetricsEnum.
        MetricsEnum mEnum = (MetricsEnum)parameter;

        // Fetched on each conversion rather than cached, so threshold changes apply without
        // rebuilding the converter.
        MetricThresholdDTO thresholds = MetricThresholds.getInstance().getStoredMetricThresholdObject();

        // Comparisons are strict: with a NOF threshold of 10, a value of 10 stays gray and 11
        // turns OrangeRed. Since mEnum holds one value, at most one of these blocks can match.
        if (mEnum.Equals(MetricsEnum.NOF))
        {
            if (intValue > thresholds.NOF)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }

        // The LOC metric is compared with the CLOC threshold.
        if (mEnum.Equals(MetricsEnum.LOC))
        {
            if (intValue > thresholds.CLOC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }

        if (mEnum.Equals(MetricsEnum.NOM))
        {
            if (intValue > thresholds.NOM)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }

        if (mEnum.Equals(MetricsEnum.NOP))
        {
            if (intValue > thresholds.NOP)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.NOPF))
        {
            if (intValue > thresholds.NOPF)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }

        if (mEnum.Equals(MetricsEnum.NOPM))
        {
            if (intValue > thresholds.NOPM)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }


        if (mEnum.Equals(MetricsEnum.WMC))
        {
            if (intValue > thresholds.WMC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

        }

        // MLOC is the parameter used for the method grid's LOC column.
        if (mEnum.Equals(MetricsEnum.MLOC))
        {
            if (intValue > thresholds.MLOC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }


        if (mEnum.Equals(MetricsEnum.CC))
        {
            if (intValue > thresholds.CC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.PC))
        {
            if (intValue > thresholds.PC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }
        if (mEnum.Equals(MetricsEnum.NC))
        {
            if (intValue > thresholds.NC)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.DIT))
        {
            if (intValue > thresholds.DIT)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.LCOM))
        {
            if (doubleValue > thresholds.LCOM)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.FANIN))
        {
            if (intValue > thresholds.FANIN)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        if (mEnum.Equals(MetricsEnum.FANOUT))
        {
            if (intValue > thresholds.FANOUT)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }
        }

        // Reached when the value is at or below its threshold, or when the metric has no block
        // above.
        return new SolidColorBrush(Colors.LightGray); ;
    }

    /// <summary>
    /// Returns null, so nothing is written back; the grid using this converter is read-only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return null;
    }
}
}
