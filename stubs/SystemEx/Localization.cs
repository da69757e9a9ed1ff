/*
 * Stand-in for the localization helpers of WELNEVEL.SystemEx, the maker's helper library, which no
 * registry serves. Text comes from the embedded resources named after the given type, in the
 * current UI culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace WELNEVEL.SystemEx.Localization
{
    public abstract class ATranslator<T>
    {
        private static readonly ResourceManager _resources = new ResourceManager(typeof(T));

        /// <summary>
        /// The resource string for key, or the key itself when there is none.
        /// </summary>
        public static string Localise(string key)
        {
            return Translator.Localise(_resources, key);
        }
    }

    internal static class Translator
    {
        internal static string Localise(ResourceManager resources, string key)
        {
            try
            {
                return resources.GetString(key, CultureInfo.CurrentUICulture) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }

    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager _resources;

        public LocalizedDescriptionAttribute(string key, Type resourceType)
            : base(key)
        {
            _resources = new ResourceManager(resourceType);
        }

        public override string Description
        {
            get { return Translator.Localise(_resources, DescriptionValue); }
        }
    }

    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly ResourceManager _resources;

        public LocalizedDisplayNameAttribute(string key, Type resourceType)
            : base(key)
        {
            _resources = new ResourceManager(resourceType);
        }

        public override string DisplayName
        {
            get { return Translator.Localise(_resources, DisplayNameValue); }
        }
    }
}
