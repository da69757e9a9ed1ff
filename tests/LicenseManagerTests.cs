/*
 * Exercises LicenseManager against the local LicenseServer stub, which refuses every request, so
 * every test ends unlicensed or failing. xUnit builds a new instance per test, so each test gets
 * its own temporary folder and server. Dispose then stops the server and deletes the folder. Each
 * manager is built from a license file path inside that folder and the server's URI pattern. The
 * cases cover no file, a forged file, a refused trial or code change, a refresh with no code, and
 * an unreachable server.
 */
using System;
using System.IO;
using System.Net;
using WELNEVEL.NAVIS.Commons.Stubs;
using Xunit;

namespace WELNEVEL.NAVIS.Commons.Tests
{
    public sealed class LicenseManagerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly LicenseServer _server = new LicenseServer();

        private string LicenseFile => Path.Combine(_folder, "license");

        public LicenseManagerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _server.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Unlicensed means both that no features are listed and that a named feature check gives
        /// false.
        /// </summary>
        private static void AssertUnlicensed(LicenseManager manager)
        {
            Assert.Empty(manager.Features);
            Assert.False(manager.IsFeatureLicensed("navigation"));
        }

        [Fact]
        public void WithoutLicenseFileStartsUnlicensed()
        {
            var manager = new LicenseManager(LicenseFile, _server.UriPattern);

            Assert.False(string.IsNullOrEmpty(manager.FingerPrint));
            Assert.Null(manager.LicenseCode);
            AssertUnlicensed(manager);
        }

        [Theory]
        [InlineData("<license guid=\"g\" fingerprint=\"{0}\" freshTill=\"2999-01-01\"><feature name=\"navigation\" validTill=\"\"/></license>")]
        [InlineData("<license guid=\"g\" fingerprint=\"{0}\" freshTill=\"2999-01-01\"><feature name=\"navigation\" validTill=\"\"/><signature>AAECAwQFBgcICQ==</signature></license>")]
        public void UnsignedOrAlteredLicenseFileIsRefused(string license)
        {
            // This first manager only supplies the machine's fingerprint, so the forged file
            // matches it. The second manager must then reject the file for its missing or wrong
            // signature alone.
            var fingerPrint = new LicenseManager(LicenseFile, _server.UriPattern).FingerPrint;
            File.WriteAllText(LicenseFile, string.Format(license, fingerPrint));

            Assert.Throws<LicenseException>(() => new LicenseManager(LicenseFile, _server.UriPattern));
        }

        [Fact]
        public void TrialRequestRefusedByServerThrows()
        {
            var manager = new LicenseManager(LicenseFile, _server.UriPattern);

            Assert.Throws<LicenseException>(() => manager.RequestTrialLicense(" someone@example.org "));
            AssertUnlicensed(manager);
        }

        [Fact]
        public void CodeChangeRefusedByServerThrowsAndWritesNoFile()
        {
            var manager = new LicenseManager(LicenseFile, _server.UriPattern);

            Assert.Throws<LicenseException>(() => manager.ChangeLicenseCode(" 1234-5678 "));
            AssertUnlicensed(manager);
            Assert.False(File.Exists(LicenseFile));
        }

        [Fact]
        public void RefreshWithoutCodeReturnsNullAndWritesNoFile()
        {
            var manager = new LicenseManager(LicenseFile, _server.UriPattern);

            Assert.Null(manager.RefreshLicense(false));
            Assert.False(File.Exists(LicenseFile));
        }

        [Fact]
        public void CodeChangeWithoutServerThrowsNetworkErrorThenSilentRefreshReturnsNull()
        {
            // The pattern is saved before the server stops, so the manager gets a URL with nothing
            // listening. The request therefore fails with a WebException instead of a refused
            // licence.
            var pattern = _server.UriPattern;
            _server.Dispose();
            var manager = new LicenseManager(LicenseFile, pattern);

            Assert.Throws<WebException>(() => manager.ChangeLicenseCode("1234-5678"));
            // RefreshLicense is called here with no argument and still gives null after the
            // network failure.
            Assert.Null(manager.RefreshLicense());
        }
    }
}
