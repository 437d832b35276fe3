/*
 * Maps the current active user of a device, one row per device because DeviceId is both the key
 * and the foreign key to DeviceEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceActiveUsers")]
    [Index(nameof(DeviceGuid), Name = "IDX_DeviceActiveUsers_DeviceGuid")]
    [Index(nameof(UserGuid), Name = "IDX_DeviceActiveUsers_UserGuid")]
    public class DeviceActiveUsersEntity
    {
        [Key]
        public int DeviceId { get; set; }
        public Guid DeviceGuid { get; set; }
        /// <summary>
        /// Nullable, so a device row can exist with no active user recorded.
        /// </summary>
        public Guid? UserGuid { get; set; }

        /// <summary>
        /// Pairs with DeviceEntity.DeviceActiveUsers.
        /// </summary>
        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceActiveUsers")]
        public virtual DeviceEntity Device { get; set; }
    }
}
