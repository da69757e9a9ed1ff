/*
 * Holds the application's license state: it loads a signed XML license from a local file or a
 * license server, checks its RSA signature and that it was issued for this machine's processor id,
 * and records the license code, freshness date and feature list. The constructor loads any saved
 * file, then a timer refreshes from the server in the background, and each successful refresh
 * saves the server's document back to the file. Every license document goes through
 * ProcessLicenseFile before LoadLicense applies it. Callers use IsFeatureLicensed, which reads the
 * shared feature list under _syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using WELNEVEL.SystemEx.Extension.StringExtensions;

namespace WELNEVEL.NAVIS.Commons
{
    public sealed class LicenseManager
    {
        private static LicenseManager instance = null;
        private static volatile object _locker = new object();
        /// <summary>
        /// Created on first access with double-checked locking from whatever LicenseFile and
        /// ServerUri hold at that moment, so those static properties must be set before Instance is
        /// first read.
        /// </summary>
        public static LicenseManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_locker)
                    {
                        if (instance == null)
                        {
                            instance = new LicenseManager();
                        }
                    }
                }
                return instance;
            }
        }

        private object _syncRoot = new object();
        /// <summary>
        /// Guarded by _syncRoot; refilled by LoadLicense and emptied by ResetLicense.
        /// </summary>
        private List<LicenseInfo> _features = new List<LicenseInfo>();

        private const string publicKeyXml =
            "<RSAKeyValue><Modulus>3GGTwI9FqOHf8yxvgP61FudWozvL8xDF2ELXlELWI4NjQ73Jqe+7n/A5TBaV/+6WgLiVgctOf55Zvx3ne9vq+yfZHA/8Za5f1ffxy4JcilUR0HqfYm63fZXxChZx1/gyU5XpTrxlcFPrNK9D4+1AAWMCVgrIC1B8PHVp/Bw5h4E=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private Timer _timer = null;

        public static string LicenseFile { get; set; }

        public static string ServerUri { get; set; }

        public string LicenseCode { get; private set; }
        public string LicenseFilePath { get; private set; }
        public string LicenseServerUriPattern { get; private set; }
        public string FingerPrint { get; private set; }
        public DateTime FreshTill { get; private set; }
        public List<LicenseInfo> Features
        {
            // Returns a copy taken under the lock, so callers can enumerate it while a refresh
            // rewrites the list.
            get
            {
                lock (_syncRoot)
                {
                    return new List<LicenseInfo>(_features);
                }
            }
        }

        /// <summary>
        /// Format pattern: {0} receives the fingerprint and {1} the license code.
        /// </summary>
        private const string SERVER_URL = "http://license.example/ost/navisLicense/service.php?fp={0}&lc={1}";

        static LicenseManager()
        {
            LicenseFile = @"$(APPLICATION_USERLOCAL_DIRECTORY)\license".EvaluateEnvironmentVariables();
            // Appends the entry assembly's product name and version as the n and v query values,
            // without escaping them.
            ServerUri = SERVER_URL + "&n=" + FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductName + "&v=" + FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductVersion;
        }

        public LicenseManager(string licenceFile, string serverUri)
        {
            LicenseFilePath = licenceFile;
            LicenseServerUriPattern = serverUri;
            FingerPrint = GetFingerPrint();

            if (File.Exists(LicenseFilePath))
            {
                var response = ProcessLicenseFile(LicenseFilePath);

                LoadLicense(response);
            }

            // The first run comes after 5 minutes, then every 30. A successful refresh or a
            // LicenseException (rejected or unparsable license) keeps the 30-minute period; any
            // other failure, such as a download error from XDocument.Load, retries every 5
            // minutes.
            _timer = new Timer(state =>
                {
                    try
                    {
                        RefreshLicense(false);
                        _timer.Change(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(30));
                    }
                    catch (LicenseException)
                    {
                        _timer.Change(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(30));
                    }
                    catch (Exception)
                    {
                        _timer.Change(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5));
                    }
                },
                                 null, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(30));
        }

        private LicenseManager()
            : this(LicenseFile, ServerUri)
        { }

        public LicenseManagerResponse RequestTrialLicense(string email)
        {
            // Sends an empty license code plus the trimmed, escaped email; the returned response
            // is not loaded or saved here.
            var url = string.Format(LicenseServerUriPattern, FingerPrint, string.Empty) + "&em=" + Uri.EscapeDataString(email.Trim());

            return ProcessLicenseFile(url);
        }

        /// <summary>
        /// Does nothing and returns null when no license code is held. Otherwise it fetches the
        /// license for this fingerprint and code, applies it, and saves it to LicenseFilePath after
        /// creating the folder. With silent set, any failure is swallowed and null or the partly
        /// processed response is returned; otherwise the exception propagates.
        /// </summary>
        public LicenseManagerResponse RefreshLicense(bool silent = true)
        {
            LicenseManagerResponse res = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(LicenseCode))
                {
                    var uri = string.Format(LicenseServerUriPattern, FingerPrint, LicenseCode);
                    res = ProcessLicenseFile(uri);
                    LoadLicense(res);
                    Directory.CreateDirectory(Path.GetDirectoryName(LicenseFilePath));
                    res.Data.Save(LicenseFilePath);
                }

            }
            catch (Exception e)
            {
                if (!silent)
                    throw e;
            }

            return res;
        }

        public LicenseManagerResponse ChangeLicenseCode(string newLicenseCode)
        {
            // The features are cleared before the server call, so if the refresh fails the manager
            // holds the new code and no features.
            ResetLicense();
            LicenseCode = newLicenseCode.Trim();

            return RefreshLicense(false);
        }

        #region Private Methods

        /// <summary>
        /// Uses the ProcessorId of the first Win32_Processor instance WMI returns, or an empty
        /// string when there is none; a license is accepted only if its fingerprint attribute
        /// equals this value.
        /// </summary>
        private string GetFingerPrint()
        {
            using (var cpuCheck = new ManagementClass("Win32_Processor"))
            using (var moc = cpuCheck.GetInstances())
                foreach (var o in moc)
                {
                    ManagementObject mo = (ManagementObject)o;
                    String identifier = mo.Properties["ProcessorId"].Value.ToString();
                    return identifier;
                }
            return string.Empty;
        }

        private bool VerifyLicense(XDocument licenseKey)
        {
            
            // Works on a copy so removing the signature leaves the stored and saved document
            // intact.
            XDocument xd = new XDocument(licenseKey);

            // A missing license or signature element throws here, and ProcessLicenseFile turns
            // that into a LicenseException.
            var signature = xd.Element("license").Element("signature");
            var signData = Convert.FromBase64String(signature.Value);
            signature.Remove();

            // The signature covers the license XML without its signature element, serialized
            // unformatted, with self-closing tags rewritten to drop the space before the slash;
            // the UTF-8 bytes of exactly that text are checked with SHA-256 against the embedded
            // public key.
            string xmlSignedString = xd.ToString(SaveOptions.DisableFormatting);
            xmlSignedString = xmlSignedString.Replace("\" />", "\"/>");

            using (var rsaServer = new RSACryptoServiceProvider())
            {
                rsaServer.FromXmlString(publicKeyXml);
                var buffer = Encoding.UTF8.GetBytes(xmlSignedString);
                bool verified = rsaServer.VerifyData(buffer, CryptoConfig.MapNameToOID("SHA256"), signData);

                if (!verified)
                    return false;
            }

            string fp = xd.Element("license").Attribute("fingerprint").Value;
            if (fp != FingerPrint)
                return false;

            return true;
        }

        private LicenseManagerResponse ProcessLicenseFile(string uri)
        {
            var response = new LicenseManagerResponse();

            // Accepts a file path or URL. Load failures happen outside the try, so they reach the
            // caller as they are rather than as LicenseException.
            XDocument xdoc = XDocument.Load(uri);
            try
            {
                var isValid = VerifyLicense(xdoc);

                if (isValid)
                {
                    // Only a verified document has its error and message elements read; a
                    // non-empty error from the server, or a failed verification, raises
                    // LicenseException below.
                    var error = xdoc.Descendants("error").FirstOrDefault();
                    response.Error = error == null ? null : error.Value;
                    error = xdoc.Descendants("message").FirstOrDefault();
                    response.Message = error == null ? null : error.Value;
                    response.Data = xdoc;
                }
                else
                {
                    response.Error = "License is not valid";
                }
            }
            catch (Exception ex)
            {
                throw new LicenseException("License manager error: " + ex.Message, ex);
            }

            if (!string.IsNullOrEmpty(response.Error))
            {
                throw new LicenseException("License manager error: " + response.Error);
            }

            return response;
        }

        private void LoadLicense(LicenseManagerResponse response)
        {
            try
            {
                var licenseGuid = response.Data.Element("license").Attribute("guid").Value;
                var freshTill = DateTime.Parse(response.Data.Element("license").Attribute("freshTill").Value);

                // The query is lazy: feature attributes are parsed only when AddRange enumerates
                // it inside the lock, after ResetLicense has run. An empty validTill means no end
                // date (DateTime.MaxValue); a missing attribute or bad date throws and is rethrown
                // as LicenseException.
                var features = from xe in response.Data.Descendants("feature")
                               select new LicenseInfo
                               {
                                   Name = xe.Attribute("name").Value,
                                   ValidTill = string.IsNullOrWhiteSpace(xe.Attribute("validTill").Value) ?
                                       DateTime.MaxValue : DateTime.Parse(xe.Attribute("validTill").Value)
                               };

                lock (_syncRoot)
                {
                    ResetLicense();
                    LicenseCode = licenseGuid;
                    FreshTill = freshTill;
                    _features.AddRange(features);
                }
            }
            catch (Exception ex)
            {
                throw new LicenseException("Cannot parse the license file.", ex);
            }
        }

        /// <summary>
        /// FreshTill is left as it is, but with the list empty IsFeatureLicensed returns false for
        /// every name.
        /// </summary>
        private void ResetLicense()
        {
            lock (_syncRoot)
            {
                _features.Clear();
                LicenseCode = null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The first feature whose name matches exactly (ordinal, case-sensitive) decides: it is
        /// licensed only while both FreshTill and that feature's ValidTill are later than the local
        /// time now. For example, a past FreshTill disables every feature even when ValidTill is
        /// MaxValue. An unknown name returns false.
        /// </summary>
        public bool IsFeatureLicensed(string featureName)
        {
            lock (_syncRoot)
            {
                foreach (var info in _features)
                {
                    if (string.Equals(info.Name, featureName))
                        return FreshTill > DateTime.Now && info.ValidTill > DateTime.Now;
                }

                
            }
            return false;
        }

        #endregion
    }
}
