/*
 * Keyless Entity Framework Core mapping of DeviceSettingsMapping, pairing an ID and Guid with a
 * SettingId. Having no key, its rows are read-only and untracked.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("DeviceSettingsMapping")]
public class DeviceSettingsMappingEntity
{
    public int ID { get; set; }

    public Guid Guid { get; set; }

    public int SettingId { get; set; }
}
