/*
 * Maps one setting value inside a compliance profile. Each row links the profile to a compliance
 * setting definition and keeps the value as a string.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneComplianceProfileSettings")]
    [Index(nameof(ProfileId), nameof(SettingId), Name = "UQ_IntuneComplianceProfileSettings", IsUnique = true)]
    public partial class IntuneComplianceProfileSettingsEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// The unique index on ProfileId and SettingId allows each setting only once per profile,
        /// so a repeated pair fails when saved.
        /// </summary>
        public int ProfileId { get; set; }
        public int SettingId { get; set; }
        public string SettingValue { get; set; }

        [ForeignKey(nameof(ProfileId))]
        [InverseProperty(nameof(IntuneComplianceProfileEntity.IntuneComplianceProfileSettings))]
        public virtual IntuneComplianceProfileEntity Profile { get; set; }
        [ForeignKey(nameof(SettingId))]
        [InverseProperty(nameof(IntuneComplianceSettingEntity.IntuneComplianceProfileSettings))]
        public virtual IntuneComplianceSettingEntity Setting { get; set; }
    }
}
