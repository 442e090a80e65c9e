// Stand-in for the GNSS toolkit's unit type converters: they write latitudes, longitudes and
// distances as text in the units the hosting program sets in GNSS.Application.Units.
using System;
using System.ComponentModel;
using System.Globalization;

namespace GNSS
{
    /// <summary>
    /// Writes a latitude in degrees, e.g. 45°30'15.1234"N.
    /// </summary>
    public class LatitudeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
                return AngleText.Format((double)value, 'N', 'S', culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Writes a longitude in degrees, e.g. 9°05'00.0000"E.
    /// </summary>
    public class LongitudeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
                return AngleText.Format((double)value, 'E', 'W', culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Writes a distance that is already in the program's linear unit, with that unit's symbol.
    /// </summary>
    public class DistanceConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
            {
                string symbol = Application.Units.LinearUnit == LinearUnit.SurveyFeet ? "ft" : "m";
                return ((double)value).ToString("0.000", culture) + " " + symbol;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    static class AngleText
    {
        /// <summary>
        /// Degrees in DMS, the angular unit of Application.Units: degrees, minutes and seconds to
        /// 1/10000 of a second, then the hemisphere letter.
        /// </summary>
        public static string Format(double degrees, char positive, char negative, CultureInfo culture)
        {
            // Round once on the whole value so that 59.99995" carries into the minutes.
            long tenThousandths = (long)Math.Round(Math.Abs(degrees) * 3600 * 10000);
            long seconds = tenThousandths / 10000;
            double second = seconds % 60 + (tenThousandths % 10000) / 10000.0;
            return string.Format(culture, "{0}°{1:00}'{2:00.0000}\"{3}", seconds / 3600, seconds / 60 % 60, second, degrees < 0 ? negative : positive);
        }
    }
}
