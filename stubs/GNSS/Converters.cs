// Stand-in for the GNSS toolkit's unit type converters: they write latitudes, longitudes and
// distances as text in the units the hosting program sets in GNSS.Application.Units.
using System;
using System.ComponentModel;
using System.Globalization;

namespace GNSS
{
    public abstract class UnitConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is double ? Format((double)value, culture) : base.ConvertTo(context, culture, value, destinationType);
        }

        protected abstract string Format(double value, CultureInfo culture);

        /// <summary>
        /// Degrees in DMS (Application.Units' angular unit) to 1/10000 of a second, then the
        /// hemisphere letter, e.g. 45°30'15.1234"N.
        /// </summary>
        protected static string Dms(double degrees, char positive, char negative, CultureInfo culture)
        {
            // Round once on the whole value so that 59.99995" carries into the minutes.
            long tenThousandths = (long)Math.Round(Math.Abs(degrees) * 3600 * 10000), seconds = tenThousandths / 10000;
            return string.Format(culture, "{0}°{1:00}'{2:00.0000}\"{3}", seconds / 3600, seconds / 60 % 60,
                seconds % 60 + tenThousandths % 10000 / 10000.0, degrees < 0 ? negative : positive);
        }
    }

    public class LatitudeConverter : UnitConverter
    {
        protected override string Format(double value, CultureInfo culture)
        {
            return Dms(value, 'N', 'S', culture);
        }
    }

    public class LongitudeConverter : UnitConverter
    {
        protected override string Format(double value, CultureInfo culture)
        {
            return Dms(value, 'E', 'W', culture);
        }
    }

    /// <summary>
    /// Writes a distance that is already in the program's linear unit, with that unit's symbol.
    /// </summary>
    public class DistanceConverter : UnitConverter
    {
        protected override string Format(double value, CultureInfo culture)
        {
            return value.ToString("0.000", culture) + (Application.Units.LinearUnit == LinearUnit.SurveyFeet ? " ft" : " m");
        }
    }
}
