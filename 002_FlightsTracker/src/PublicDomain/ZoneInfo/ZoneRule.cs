/*
 * Describes one time-zone line: the zone name, its offset from GMT, the rule name, a format and
 * the Until end date. Its properties are plain and unvalidated, so unset ones stay null, zero or
 * DateTime.MinValue. OffsetInfo copies GmtOffset from it.
 */
using System;

namespace PublicDomain.ZoneInfo
{
    public class ZoneRule
    {
        private string _zoneName;
        public string ZoneName
        {
            get { return _zoneName; }
            set { _zoneName = value; }
        }

        private TimeSpan _gmtOffset;
        public TimeSpan GmtOffset
        {
            get { return _gmtOffset; }
            set { _gmtOffset = value; }
        }

        private string _ruleName;
        public string RuleName
        {
            get { return _ruleName; }
            set { _ruleName = value; }
        }

        private string _format;
        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        private DateTime _until;
        public DateTime Until
        {
            get { return _until; }
            set { _until = value; }
        }
    }
}
