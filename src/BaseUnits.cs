namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// The unit system for distances and speeds: kilometers and km/h, or nautical miles and knots
    /// </summary>
    public enum BaseUnits
    {
        Metric,
        Nautil,
    }
}
