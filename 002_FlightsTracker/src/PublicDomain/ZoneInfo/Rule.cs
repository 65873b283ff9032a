using System;

namespace PublicDomain.ZoneInfo
{
    /// <summary>
    /// A daylight-saving rule of a zone; Save is the time it adds to the zone's GMT offset.
    /// </summary>
    public class Rule
    {
        private TimeSpan _save;
        public TimeSpan Save
        {
            get { return _save; }
            set { _save = value; }
        }
    }
}
