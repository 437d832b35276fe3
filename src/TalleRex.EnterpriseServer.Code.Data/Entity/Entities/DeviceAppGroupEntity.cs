/*
 * Maps a named group of applications with a description, a risk level and a last-updated time,
 * holding its member applications as child rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceAppGroups")]
    [Index(nameof(Name), Name = "UX_DeviceAppGroups_Name", IsUnique = true)]
    public class DeviceAppGroupEntity
    {
        public DeviceAppGroupEntity()
        {
            // An empty list lets a new group gain members before it is saved.
            Members = new List<DeviceAppGroupMemberEntity>();
        }

        [Key]
        public int Id { get; set; }
        [StringLength(256)]
        public string Name { get; set; }
        [StringLength(1024)]
        public string Description { get; set; }
        public int RiskLevel { get; set; }
        public DateTimeOffset LastUpdated { get; set; }

        [InverseProperty("DeviceAppGroup")]
        public virtual ICollection<DeviceAppGroupMemberEntity> Members { get; set; }
    }
}
