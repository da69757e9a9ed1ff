/*
 * Turns a distance held in meters into display text, as kilometers or meters or as nautical miles,
 * following the shared GeneralProperties base unit. It also parses typed text back into meters.
 * Convert goes through FormatMetricDistance or FormatNautilDistance. ConvertBack reads an optional
 * unit suffix, which overrides the base unit before the number is scaled to meters. The static
 * helpers let other converters reuse the conversion factor and the localized unit labels.
 */
using System;
using System.Windows.Data;

using WELNEVEL.SystemEx.Extension.StringExtensions;
using WELNEVEL.SystemEx.Localization;
using WELNEVEL.Framework.Rawe.Core;

namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// Converts distance values in given unit into some display units
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class DistanceConverter : IValueConverter
    {
        private const double METER_TO_INCH = 39.3700787;
        /// <summary>
        /// Meters per nautical mile; MetersToMiles and MilesToMeters share it so display and
        /// parsing stay exact inverses.
        /// </summary>
        private const double MILE_TO_METER = 1852d;
        public static double MetersToMiles(double dist)
        {
            return dist / MILE_TO_METER;
        }

        public static double MilesToMeters(double dist)
        {
            return dist * MILE_TO_METER;
        }

        public static double MetersToInch(double dist)
        {
            return dist * METER_TO_INCH;
        }

        public static String LocalizedUnitNameMeters()
        {
            return ATranslator<TH>.Localise("distance_unit_meters_short");
        }

        public static String LocalizedUnitNameNauticalMiles()
        {
            return ATranslator<TH>.Localise("distance_unit_nauticalmiles_short");
        }

        /// <summary>
        /// Read once, when the converter is created; if the singleton is null then, this instance
        /// always formats as metric and parses as meters.
        /// </summary>
        private GeneralProperties _generalProperties = APluginProperties<GeneralProperties>.Instance;

        private string FormatMetricDistance(double dist)
        {
            if (Double.IsNaN(dist)) return "-";
            string str;
            // Only values strictly above 1000 switch to kilometers, so 1500 shows as 1.5 km while
            // exactly 1000 stays 1000 m; the 0.# pattern drops a zero fraction, so 2000 gives 2
            // km.
            if (dist > 1000)
            {
                str = string.Format("{0:0.#} {1}", dist / 1000, ATranslator<TH>.Localise("distance_unit_kilometers_short"));
            }
            else
            {
                str = string.Format("{0:0.#} {1}", dist, ATranslator<TH>.Localise("distance_unit_meters_short"));
            }

            return str;
        }

        private string FormatNautilDistance(double dist)
        {
            if (Double.IsNaN(dist)) return "-";
            var milesFromMeters = MetersToMiles(dist);
            string dispFormat;
            // Precision shrinks as the value grows: 3704 m is 2 NM and prints 2, 20000 m is about
            // 10.799 NM and prints 10.8, and anything above 1000 NM prints whole miles.
            if (milesFromMeters > 1000)
            {
                dispFormat = "{0:0} {1}";
            }
            else if (milesFromMeters > 10)
            {
                dispFormat = "{0:0.#} {1}";
            }
            else
            {
                dispFormat = "{0:0.##} {1}";
            }

            return string.Format(dispFormat, milesFromMeters, ATranslator<TH>.Localise("distance_unit_nauticalmiles_short"));
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "-";
            // The culture argument is not passed on, so the decimal separator in the output
            // follows the thread's current culture.
            double dist = System.Convert.ToDouble(value);
            string str = "";
            if (_generalProperties == null)
            {
                return FormatMetricDistance(dist);
            }

            switch (_generalProperties.BaseUnit)
            {
                case BaseUnits.Metric:
                    str = FormatMetricDistance(dist);
                    break;
                case BaseUnits.Nautil:
                    str = FormatNautilDistance(dist);
                    break;
                // An unknown base unit falls through and returns an empty string, not a dash.
                default:
                    break;
            }

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string unit = null;
            if (value == null) return Double.NaN;
            // ParseDistance returns the number and, through the ref argument, the suffix text;
            // when unit comes back null the base unit alone decides the scale.
            double dist = System.Convert.ToString(value).ParseDistance(ref unit);
            DistanceUnits dunit = DistanceUnits.Meters;
            if (_generalProperties != null)
            {
                dunit = _generalProperties.BaseUnit == BaseUnits.Metric ? DistanceUnits.Meters : DistanceUnits.NauticalMiles;
            }

            // A suffix is matched case-insensitively against the same localized labels that
            // Convert writes, so 1.5 km parses to 1500 and 2 nm to 3704 in either mode; an
            // unrecognised suffix keeps the base-unit default.
            if (unit != null)
            {
                if (unit.Equals(ATranslator<TH>.Localise("distance_unit_nauticalmiles_short"), StringComparison.InvariantCultureIgnoreCase))
                {
                    dunit = DistanceUnits.NauticalMiles;
                }
                else if (unit.Equals(ATranslator<TH>.Localise("distance_unit_kilometers_short"), StringComparison.InvariantCultureIgnoreCase))
                {
                    dunit = DistanceUnits.Kilometers;
                }
                else if (unit.Equals(ATranslator<TH>.Localise("distance_unit_meters_short"), StringComparison.InvariantCultureIgnoreCase))
                {
                    dunit = DistanceUnits.Meters;
                }
            }

            switch (dunit)
            {
                case DistanceUnits.Meters:
                    return dist;
                case DistanceUnits.NauticalMiles:
                    return MilesToMeters(dist);
                case DistanceUnits.Kilometers:
                    return dist * 1000;
                default:
                    break;
            }

            return dist;
        }

        #endregion
    }
}
