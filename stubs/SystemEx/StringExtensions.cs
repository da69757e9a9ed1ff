/*
 * Stand-in for the string extensions of WELNEVEL.SystemEx, the maker's helper library, which no
 * registry serves. Numbers are read in the current culture, as the converters write them.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WELNEVEL.SystemEx.Extension.StringExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads an angle in degrees: a plain number, "12.35°", "12° 20.740' N" or
        /// "12° 20' 44.4\" S", with a leading sign or a hemisphere letter (S and W are negative).
        /// Throws FormatException for unreadable text and ArgumentException for minutes or seconds
        /// of 60 or more.
        /// </summary>
        public static double ParseAngle(this string text)
        {
            var match = Regex.Match(text ?? string.Empty, @"^\s*([NSEWnsew+-])?\s*([^NSEWnsew+-]*?)\s*([NSEWnsew])?\s*$");
            var parts = match.Groups[2].Value.Split(new[] { '°', '\'', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (!match.Success || parts.Length == 0 || parts.Length > 3 || (match.Groups[1].Success && match.Groups[3].Success))
                throw new FormatException("Not an angle: " + text);

            double degrees = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                var value = double.Parse(parts[i], NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture);
                if (i > 0 && value >= 60)
                    throw new ArgumentOutOfRangeException(nameof(text), value, "Minutes and seconds must be below 60.");
                degrees += value / Math.Pow(60, i);
            }

            var sign = (match.Groups[1].Value + match.Groups[3].Value).ToUpperInvariant();
            return sign == "-" || sign == "S" || sign == "W" ? -degrees : degrees;
        }

        /// <summary>
        /// Reads a number followed by optional unit text, such as "1.5 km"; unit gets that text, or
        /// null when there is none.
        /// </summary>
        public static double ParseDistance(this string text, ref string unit)
        {
            var match = Regex.Match(text ?? string.Empty, @"^\s*([+-]?[\d.,]+)\s*(.*?)\s*$");
            if (!match.Success)
                throw new FormatException("Not a distance: " + text);
            unit = match.Groups[2].Length == 0 ? null : match.Groups[2].Value;
            return double.Parse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Replaces each $(NAME) by that environment variable; an unset name stays as written,
        /// except APPLICATION_USERLOCAL_DIRECTORY, which defaults to the local application-data
        /// folder.
        /// </summary>
        public static string EvaluateEnvironmentVariables(this string text)
        {
            return Regex.Replace(text, @"\$\((\w+)\)", m =>
                Environment.GetEnvironmentVariable(m.Groups[1].Value)
                ?? (m.Groups[1].Value == "APPLICATION_USERLOCAL_DIRECTORY"
                    ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                    : m.Value));
        }
    }
}
