/*
 * Maps one ManagedDevice row: identity GUIDs, display and ownership strings, compliance state, and
 * registration and activity times, all scoped by OrgItemId. No navigations are declared, so
 * OrgItemId is a plain integer here.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ManagedDevice")]
    public class ManagedDeviceEntity
    {
        [Key]
        public int Id { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// Nullable, so a row can record no compliance value at all, which differs from false.
        /// </summary>
        public bool? IsCompliant { get; set; }
        [StringLength(255)]
        public string DisplayName { get; set; }
        public Guid DeviceId { get; set; }
        public Guid ObjectId { get; set; }
        public bool Enabled { get; set; }
        [StringLength(50)]
        public string OperatingSystem { get; set; }
        [StringLength(50)]
        public string Version { get; set; }
        [StringLength(50)]
        public string JoinType { get; set; }
        [StringLength(100)]
        public string Owner { get; set; }
        [StringLength(100)]
        public string UserPrincipalName { get; set; }
        [StringLength(100)]
        public string ManagementAgent { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the UTC offset with the time, unlike the datetime-typed columns on
        /// the other entities.
        /// </summary>
        public DateTimeOffset Registered { get; set; }
        public DateTimeOffset? Activity { get; set; }
        [StringLength(1000)]
        public string Groups { get; set; }
        [StringLength(20)]
        public string Ownership { get; set; }
        [StringLength(100)]
        public string SerialNumber { get; set; }
    }
}
