using WELNEVEL.SystemEx.Localization;

namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// Defines an enum for Speed Units
    /// </summary>
    public enum SpeedUnits
    {
        /// <summary>
        /// Knot nautical miles per hour
        /// </summary>
        [LocalizedDescription("speed_unit_nautical_miles_per_hour", typeof(TH))]
        Knot,
        /// <summary>
        /// Meters per second
        /// </summary>
        [LocalizedDescription("speed_unit_meters_per_second", typeof(TH))]
        MetersPerSecond,
        /// <summary>
        /// Kilometers per hour
        /// </summary>
        [LocalizedDescription("speed_unit_kilometers_per_hour", typeof(TH))]
        KilometersPerHour,
    }
}
