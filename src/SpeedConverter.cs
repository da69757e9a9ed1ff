/*
 * Formats a speed held in knots as text, in km/h (dropping to m/s for very slow values) or in
 * knots, chosen by the shared GeneralProperties base unit. The static helpers convert between
 * knots, m/s, km/h and meters per hour for other callers. Unit labels come from overridable
 * methods, so a subclass can change them. Parsing text back is not supported.
 */
using System;
using System.Windows.Data;

using WELNEVEL.SystemEx.Extension.StringExtensions;
using WELNEVEL.SystemEx.Localization;
using WELNEVEL.Framework.Rawe.Core;

namespace WELNEVEL.NAVIS.Commons
{
    [ValueConversion(typeof(double), typeof(string))]
    public class SpeedConverter : IValueConverter
    {
        /// <summary>
        /// Captured at construction; if the singleton is null then, this instance always uses the
        /// metric format.
        /// </summary>
        private GeneralProperties _generalProperties = APluginProperties<GeneralProperties>.Instance;

        public static double KnotsToMs(double speedKnots)
        {
            // Divides by knots per m/s, so 10 kn gives about 5.144 m/s; MsToKnots multiplies by
            // the same factor.
            return speedKnots / 1.94384449244;
        }

        public static double KnotsToKmh(double speedKnots)
        {
            return speedKnots * 1.852;
        }

        public static double KnotsToMh(double speedKnots)
        {
            return speedKnots * 1852;
        }

        public static double MsToKnots(double speedMs)
        {
            return speedMs * 1.94384449244;
        }

        private string FormatMetricSpeed(double speed)
        {
            string str = "";
            double speedKmh = KnotsToKmh(speed);
            // 10 kn is 18.52 km/h and shows as 18.5. 0.5 kn is 0.926 km/h, which is not above 1,
            // so it shows as 0.926 / 3.6 ≈ 0.3 m/s. A NaN input fails this comparison and takes
            // the else branch, which prints a dash.
            if (speedKmh > 1)
            {
                str = Double.IsNaN(speed) ? "-" : string.Format("{0:F1} {1}", speedKmh, GetKPH());
            }
            else
            {
                //fall down to m/s
                var speedMs = speedKmh * 1000 / 3600;
                str = Double.IsNaN(speed) ? "-" : string.Format("{0:F1} {1}", speedMs, GetMPS());
            }

            return str;
        }

        private string FormatNautilSpeed(double speed)
        {
            return Double.IsNaN(speed) ? "-" : string.Format("{0:F1} {1}", speed, GetKnots());
        }


        protected virtual string GetKnots()
        {
            return ATranslator<TH>.Localise("speed_unit_nauticalmiles_short");
        }

        protected virtual string GetKPH()
        {
            return ATranslator<TH>.Localise("speed_unit_kilometers_per_hour_short");
        }

        protected virtual string GetMPS()
        {
            return ATranslator<TH>.Localise("speed_unit_meters_per_second_short");
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "-";
            double spd = System.Convert.ToDouble(value);
            string str = "";
            if (_generalProperties == null)
            {
                return FormatMetricSpeed(spd);
            }

            switch (_generalProperties.BaseUnit)
            {
                case BaseUnits.Metric:
                    str = FormatMetricSpeed(spd);
                    break;
                case BaseUnits.Nautil:
                    str = FormatNautilSpeed(spd);
                    break;
                // An unknown base unit yields an empty string.
                default:
                    break;
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
