namespace TalleRex.Core.WebDavPortal.Dto.Devices
{
    /// <summary>
    /// A device managed by the agent for the signed-in account, as listed in the workspace.
    /// </summary>
    public class ManagedDeviceUi
    {
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public string Type { get; set; } = "";
        public string Os { get; set; } = "";
        public string OsVersion { get; set; } = "";
        public string Manufacturer { get; set; } = "";
        public string Model { get; set; } = "";
        public bool Online { get; set; }
        public DateTimeOffset? LastOnline { get; set; }
        public string? ScreenConnectId { get; set; }
        public bool CanRemoteAccess { get; set; }
    }
}
