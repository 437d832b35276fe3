/*
 * Maps a history of user logins on devices, one row per login under its own key so a device can
 * have many rows; indexes cover lookups by device Guid, user Guid and login date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceActiveUsersHistory")]
    [Index(nameof(DeviceGuid), Name = "IDX_DeviceActiveUsersHistory_DeviceGuid")]
    [Index(nameof(LoginDate), Name = "IDX_DeviceActiveUsersHistory_LoginDate")]
    [Index(nameof(UserGuid), Name = "IDX_DeviceActiveUsersHistory_UserGuid")]
    public class DeviceActiveUsersHistoryEntity
    {
        [Key]
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public Guid DeviceGuid { get; set; }
        /// <summary>
        /// Not nullable here, unlike UserGuid on DeviceActiveUsersEntity, so every history row
        /// names a user.
        /// </summary>
        public Guid UserGuid { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime LoginDate { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceActiveUsersHistory")]
        public virtual DeviceEntity Device { get; set; }
    }
}
