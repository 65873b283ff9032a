/*
 * Holds a zone's GMT offset together with an optional daylight-saving amount and the cutover date
 * it starts at. The fields are set only in the constructors, and the type exposes them read-only.
 */
using System;

namespace PublicDomain.ZoneInfo
{
    public struct OffsetInfo
    {
        public OffsetInfo(ZoneRule zone, Rule rule, DateTime cutoverDate)
        {
            _cutoverDate = cutoverDate;
            _gmtOffset = zone.GmtOffset;
            _dstOffset = rule.Save;
            _hasRule = true;
        }

        /// <summary>
        /// With no rule, HasRule is false, the cutover is DateTime.MinValue and DstOffset is zero,
        /// so GmtOffset plus DstOffset equals GmtOffset.
        /// </summary>
        public OffsetInfo(ZoneRule zone)
        {
            _gmtOffset = zone.GmtOffset;
            _hasRule = false;
            _cutoverDate = DateTime.MinValue;
            _dstOffset = TimeSpan.Zero;
        }

        private readonly DateTime _cutoverDate;
        private bool _hasRule;
        private TimeSpan _dstOffset;
        private TimeSpan _gmtOffset;

        public DateTime CutoverDate => _cutoverDate;

        public TimeSpan DstOffset => _dstOffset;

        public TimeSpan GmtOffset => _gmtOffset;

        public bool HasRule => _hasRule;
    }
}
