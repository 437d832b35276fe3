/*
 * Minimal id and name pair for listing a device's local users.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceLocalUserListItem
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}
