namespace TalleRex.Core.WebDavPortal.Dto.Devices
{
    /// <summary>
    /// A mobile device (iOS, iPadOS, Android) of the signed-in user; ComplianceState is "compliant",
    /// "nonCompliant" or "unknown", Owner "personal", "company" or the raw value.
    /// </summary>
    public class MobileDeviceUi
    {
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public string Platform { get; set; } = "";
        public string OsVersion { get; set; } = "";
        public string Model { get; set; } = "";
        public DateTimeOffset? LastSync { get; set; }
        public DateTimeOffset? EnrollmentDate { get; set; }
        public string ComplianceState { get; set; } = "";
        public string Owner { get; set; } = "";
    }
}
