/*
 * Checks that the KilometersPerHour description resolves through the library's resources. It
 * expects the English text, so it relies on a UI culture that yields that text.
 */
using System.ComponentModel;
using Xunit;

namespace WELNEVEL.NAVIS.Commons.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void SpeedUnitNamesComeFromTheLibraryResources()
        {
            var field = typeof(SpeedUnits).GetField(nameof(SpeedUnits.KilometersPerHour));
            var description = (DescriptionAttribute)field.GetCustomAttributes(typeof(DescriptionAttribute), false)[0];

            Assert.Equal("Kilometers per hour", description.Description);
        }
    }
}
