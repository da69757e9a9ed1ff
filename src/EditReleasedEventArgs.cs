/*
 * Event data that hands over the identifier of an edit session once it has been released, as a
 * plain settable string.
 */
using System;

namespace WELNEVEL.NAVIS.Commons
{
    public class EditReleasedEventArgs : EventArgs
    {
        private string _releasedEditSessionId;
        public string ReleasedEditSessionId
        {
            get { return _releasedEditSessionId; }
            set { _releasedEditSessionId = value; }
        }
    }
}
