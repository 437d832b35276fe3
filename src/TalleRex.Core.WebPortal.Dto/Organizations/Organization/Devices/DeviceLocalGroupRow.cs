/*
 * Slim list row for a local group, lacking the device id, domain and SID that DeviceLocalGroupUi
 * carries.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

using TalleRex.Core.WebPortal.Dto.Common;
using System;


public class DeviceLocalGroupRow
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }
    public DateTime LastUpdate { get; set; }
}
