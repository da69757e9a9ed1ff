namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// The unit of a typed distance
    /// </summary>
    public enum DistanceUnits
    {
        Meters,
        NauticalMiles,
        Kilometers,
    }
}
