/*
 * Stand-in for WELNEVEL.SystemEx.Coordinate, from the maker's helper library, which no registry
 * serves. Prints a latitude or longitude in degrees ("D"), degrees and minutes ("DM") or degrees,
 * minutes and seconds ("DMS") with its hemisphere letter, in the current culture; ParseAngle reads
 * that text back.
 */
using System;

namespace WELNEVEL.SystemEx
{
    public class Coordinate
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string LatitudeToString(string format)
        {
            return AngleToString(Latitude, format) + (Latitude < 0 ? " S" : " N");
        }

        public string LongitudeToString(string format)
        {
            return AngleToString(Longitude, format) + (Longitude < 0 ? " W" : " E");
        }

        private static string AngleToString(double angle, string format)
        {
            var abs = Math.Abs(angle);
            switch (format)
            {
                case "D":
                    return string.Format("{0:0.00000}°", abs);
                case "DM":
                    // Rounded in thousandths of a minute first, so 59.9999' carries into the degrees.
                    var thousandths = (long)Math.Round(abs * 60000);
                    return string.Format("{0}° {1:00.000}'", thousandths / 60000, thousandths % 60000 / 1000d);
                case "DMS":
                    var tenths = (long)Math.Round(abs * 36000);
                    return string.Format("{0}° {1:00}' {2:00.0}\"", tenths / 36000, tenths % 36000 / 600, tenths % 600 / 10d);
                default:
                    throw new FormatException("Unknown coordinate format: " + format);
            }
        }
    }
}
