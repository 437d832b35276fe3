/*
 * Maps one application name inside a DeviceAppGroupEntity, linked to its group through
 * DeviceAppGroupId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceAppGroupMembers")]
    [Index(nameof(DeviceAppGroupId), nameof(AppName), Name = "UX_DeviceAppGroupMembers_Group_AppName", IsUnique = true)]
    [Index(nameof(AppName), Name = "IX_DeviceAppGroupMembers_AppName")]
    public class DeviceAppGroupMemberEntity
    {
        [Key]
        public int Id { get; set; }
        public int DeviceAppGroupId { get; set; }
        [StringLength(512)]
        public string AppName { get; set; }

        /// <summary>
        /// Pairs with the Members collection on DeviceAppGroupEntity.
        /// </summary>
        [ForeignKey("DeviceAppGroupId")]
        [InverseProperty("Members")]
        public virtual DeviceAppGroupEntity DeviceAppGroup { get; set; }
    }
}
