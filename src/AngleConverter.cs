/*
 * Holds the remaining display converters: plain degree angles, latitude and longitude in the
 * user's chosen angle format, altitude in meters, a highlight brush for error flags, and a
 * unit-suffix appender. The latitude, longitude and suffix converters read the GeneralProperties
 * singleton on every call. A changed setting therefore shows on the next conversion, and when the
 * singleton is null they fall back to DMS or to no suffix. Typed angle text is turned into degrees
 * by ParseAngle. AngleConverter maps its format and argument errors to NaN, so a bad entry
 * displays as a dash.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using WELNEVEL.SystemEx.Extension.StringExtensions;
using WELNEVEL.Framework.Rawe.Core;

namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// Converts angle degrees value into string
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class AngleConverter : IValueConverter
    {

        #region IValueConverter Members

        public static String ConvertToString(double value)
        {
            // NaN prints as the shared dash placeholder; otherwise the value gets two decimals and
            // a degree sign, so 12.3456 gives 12.35°, with the current culture's separator.
            return Double.IsNaN(value) ? "-" :string.Format("{0:F2}°", value);
        }

        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            if (value == null) return "-";
            double val = System.Convert.ToDouble(value);
            return ConvertToString(val);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            // A parse failure returns NaN instead of throwing, and Convert later shows that NaN as
            // a dash.
            try
            {
                return System.Convert.ToString(value).ParseAngle();
            }
            catch (FormatException )
            {
                return double.NaN;
            }
            catch (ArgumentException)
            {
                return double.NaN;
            }
        }
        #endregion
    }

    [ValueConversion(typeof(double), typeof(Brush))]
    public class ErrorConverter : IValueConverter
    {
        /// <summary>
        /// The default highlight, used when no brush is given as the converter parameter; a
        /// subclass overrides it to change the colour.
        /// </summary>
        protected virtual Brush brush()
        {
            return Brushes.Salmon;
        }

        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            // A true value picks the parameter brush, or the default when the parameter is null;
            // false, including a null value, returns null so nothing is highlighted. A non-null
            // parameter that is not a Brush also gives null through the as cast.
            var b = System.Convert.ToBoolean(value);
            Brush br = null;
            if (b)
            {
                if (parameter == null)
                {
                    br = brush();
                }
                else
                {
                    br = parameter as Brush;
                }
            }
            return br;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(double), typeof(string))]
    public class LatitudeConverter : IValueConverter
    {

        #region IValueConverter Members

        public static String ConvertToString(double value)
        {
            // Looked up on each call, unlike the distance and speed converters, so a changed angle
            // format applies at the next conversion.
            var properties = APluginProperties<GeneralProperties>.Instance;
            var coord = new SystemEx.Coordinate{Latitude = value};

            // Each case checks NaN itself; an angle format outside the three known ones leaves
            // this empty string.
            string str = "";
            if (properties == null)
                str = double.IsNaN(value) ? "-" : coord.LatitudeToString("DMS");
            else
            {
                // ArcMinutes, ArcSeconds and Degrees map to the Coordinate format codes DM, DMS
                // and D.
                switch (properties.AngleFormat)
                {
                    case AngleFormats.ArcMinutes:
                        str = double.IsNaN(value) ? "-" :coord.LatitudeToString("DM");
                        break;
                    case AngleFormats.ArcSeconds:
                        str = double.IsNaN(value) ? "-" :coord.LatitudeToString("DMS");
                        break;
                    case AngleFormats.Degrees:
                        str = double.IsNaN(value) ? "-" :coord.LatitudeToString("D");
                        break;
                    default:
                        break;
                }
            }
            return str;
        }

        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {

            if (value == null) return "-";
            var val = System.Convert.ToDouble(value);
            return ConvertToString(val);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            // Parse exceptions propagate to the caller here rather than becoming NaN.
            return System.Convert.ToString(value).ParseAngle();
        }
        #endregion
    }

    [ValueConversion(typeof(double), typeof(string))]
    public class LongitudeConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts double value to string
        /// </summary>
        public static String ConvertToString(double value)
        {
            var properties = APluginProperties<GeneralProperties>.Instance;
            // Follows the same flow as LatitudeConverter.ConvertToString, with the longitude
            // setter and formatter and the same DM, DMS and D codes.
            var coord = new SystemEx.Coordinate { Longitude = value };
            string str = "";
            if (properties == null)
            {
                str = double.IsNaN(coord.Longitude) ? "-" : coord.LongitudeToString("DMS");
            }
            else
            {
                switch (properties.AngleFormat)
                {
                    case AngleFormats.ArcMinutes:
                        str = double.IsNaN(value) ? "-" :coord.LongitudeToString("DM");
                        break;
                    case AngleFormats.ArcSeconds:
                        str = double.IsNaN(value) ? "-": coord.LongitudeToString("DMS");
                        break;
                    case AngleFormats.Degrees:
                        str = double.IsNaN(value) ? "-": coord.LongitudeToString("D");
                        break;
                    default:
                        break;
                }
            }

            return str;
        }

        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            if (value == null) return "-";
            var val = System.Convert.ToDouble(value);
            return ConvertToString(val);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToString(value).ParseAngle();
        }
        #endregion
    }

    [ValueConversion(typeof(double), typeof(string))]
    public class AltitudeConverter : IValueConverter
    {
        private const string ALTITUDE_FORMAT_STRING = "{0:F1} m";
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            // Prints meters with one decimal; the unit is fixed to m and ignores the base-unit
            // setting.
            if (value == null) return "-";
            var z = System.Convert.ToDouble(value);
            return double.IsNaN(z) ? "-" : string.Format(ALTITUDE_FORMAT_STRING, z);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    [ValueConversion(typeof(String), typeof(String))]
    public class AppendLocalizedUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only a null value gives a dash; any other value, even an empty string, gets a
            // suffix.
            if (value == null)
                return "-";
            var str = string.Empty;
            var prop = APluginProperties<GeneralProperties>.Instance;

            if (prop != null)
            {
                // The suffix is the distance label for meters or nautical miles; with null
                // properties or an unknown unit it is empty, but the separating space is still
                // appended.
                switch (prop.BaseUnit)
                {
                    case BaseUnits.Metric:
                        str = DistanceConverter.LocalizedUnitNameMeters();
                        break;
                    case BaseUnits.Nautil:
                        str = DistanceConverter.LocalizedUnitNameNauticalMiles();
                        break;
                    default:
                        break;
                }
            }

            return System.Convert.ToString(value) + " " + str;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the displayed text unchanged, unit label included.
            return value;
        }
    }
}
