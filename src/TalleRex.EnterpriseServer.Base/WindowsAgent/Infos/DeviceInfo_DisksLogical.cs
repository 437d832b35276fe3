using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The logical disks section of the agent's report (the Dto's DisksLogicalUi is its twin), with the free space the
/// agent measured against each selected drive's alert threshold.
/// </summary>
public class DeviceInfo_DisksLogical
{
    public List<DeviceInfo_DiskLogical>? Disks { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}

public class DeviceInfo_DiskLogical
{
    public string? Name { get; set; }
    public long FreeSpace { get; set; }
    public double FreeSpacePercentages { get; set; }
    public string? FreeSpacePercentagesFormatted { get; set; }
    /// <summary>The drive is watched for low space (the profile selects it).</summary>
    public bool IsDriveSelected { get; set; }
    /// <summary>The free-space percentage at or below which the drive alerts, as the agent worked it out from the profile.</summary>
    public int ComputedSelectedDriveSpaceThreshold { get; set; }
    /// <summary>Free bytes above which the drive never alerts, whatever its percentage.</summary>
    public long? DriveSpaceAlertIgnoreBytes { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}
