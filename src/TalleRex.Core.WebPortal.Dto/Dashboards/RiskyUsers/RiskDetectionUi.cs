/*
 * Describes one risk detection: an id that starts empty, the detection time, and optional event
 * type, state, level, activity, IP address and location as text.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskDetectionUi
    {
        public string Id { get; set; } = string.Empty;
        public DateTime DetectedDateTime { get; set; }
        public string? RiskEventType { get; set; }
        public string? RiskState { get; set; }
        public string? RiskLevel { get; set; }
        public string? Activity { get; set; }
        public string? IpAddress { get; set; }
        public string? Location { get; set; }
    }
}
