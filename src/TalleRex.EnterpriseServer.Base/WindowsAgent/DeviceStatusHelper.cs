using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Works out a device's status from what its agent last sent.
/// </summary>
public class DeviceStatusHelper
{
    /// <summary>
    /// How long after its last heartbeat a device still counts as online (the portal's device page uses the same 600
    /// seconds).
    /// </summary>
    private static readonly TimeSpan OnlineWindow = TimeSpan.FromSeconds(600);

    /// <summary>
    /// True while the last heartbeat (UTC) is at most 600 seconds old; a heartbeat at 12:00:00 keeps the device
    /// online through 12:10:00 inclusive.
    /// </summary>
    public static bool IsDeviceOnline(DateTime lastHeartbeat)
    {
        return lastHeartbeat.Add(OnlineWindow) >= DateTime.UtcNow;
    }
}
