namespace WELNEVEL.NAVIS.Commons
{
    /// <summary>
    /// Names the library's string resources (TH.resx) for ATranslator and the localized
    /// attributes.
    /// </summary>
    public class TH
    {
    }
}
