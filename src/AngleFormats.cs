namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// How latitudes and longitudes are shown: degrees and minutes, degrees, minutes and seconds,
    /// or decimal degrees
    /// </summary>
    public enum AngleFormats
    {
        ArcMinutes,
        ArcSeconds,
        Degrees,
    }
}
