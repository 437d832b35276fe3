/*
 * Holds the full record of one local group on a device: a Guid key, DeviceId linking it to its
 * device, and name, domain, SID and status.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceLocalGroupUi
{
    public Guid Id { get; set; }

    public int DeviceId { get; set; }
    
    public string Name { get; set; }
    
    public string Description { get; set; }
    
    public string Domain { get; set; }
    
    public string SecurityIdentifier { get; set; }
    
    public string Status { get; set; }
    
    /// <summary>
    /// This is non-nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime LastUpdate { get; set; }
}
