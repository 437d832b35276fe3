/*
 * Header for a device stats payload, naming the device, the UTC window covered and when it was
 * generated, with schema and task version numbers.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceStatsMetaUi
{
    public int SchemaVersion { get; set; }
    public Guid DeviceGuid { get; set; }

    public string IoTDeviceId { get; set; }
    public string DeviceName { get; set; }
    public DateTime WindowStartUtc { get; set; }
    public DateTime WindowEndUtc { get; set; }
    public DateTime GeneratedAtUtc { get; set; }
    public int TaskVersion { get; set; }
}
