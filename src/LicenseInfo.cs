/*
 * Holds the details of one licence as plain read-write properties, and defines the exception type
 * used for licence failures. Nothing here checks the values, so a caller reads back exactly what
 * was set.
 */
using System;

namespace WELNEVEL.NAVIS.Commons
{
    public sealed class LicenseInfo
    {
        private string _name;
        private string _type;
        /// <summary>
        /// Holds DateTime.MinValue until ValidTill is set, because DateTime is a value type and
        /// cannot be null.
        /// </summary>
        private DateTime _validTill;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public DateTime ValidTill
        {
            get
            {
                return _validTill;
            }
            set
            {
                _validTill = value;
            }
        }
    }

    /// <summary>
    /// Passes its message and inner exception straight to Exception and adds no data of its own.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException()
            : base()
        {
        }
        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
