/*
 * Reply object whose Data, Error and Message all start as null. They can be set only from inside
 * the same assembly, so outside callers can read them but not change them.
 */
using System.Xml.Linq;


namespace WELNEVEL.NAVIS.Commons
{
    public class LicenseManagerResponse
    {
        private XDocument _data = null;
        private string _error = null;
        private string _message = null;

        public XDocument Data
        {
            get { return _data; }
            internal set { _data = value; }
        }

        public string Error
        {
            get { return _error; }
            internal set { _error = value; }
        }

        public string Message
        {
            get { return _message; }
            internal set { _message = value; }
        }
    }
}
