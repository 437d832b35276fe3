namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Display texts of a device for the device table.
/// </summary>
public static class DeviceInfoExtensions
{
    /// <summary>
    /// The user column of the device table: the user signed in now, else the device's own user (the table filters
    /// this column over both, CurrentUser and DeviceUser); null when the device has neither.
    /// </summary>
    public static string GetCurrentUserDisplayText(this DeviceInfo device)
    {
        return string.IsNullOrWhiteSpace(device.CurrentUser) ? device.UserName : device.CurrentUser;
    }
}
