/*
 * Maps one setting value inside an agentless compliance profile. Each row joins the profile to a
 * compliance setting definition and holds the value as a string.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneComplianceAgentlessProfileSettings")]
    [Index(nameof(ProfileId), nameof(SettingId), Name = "UQ_IntuneComplianceAgentlessProfileSettings", IsUnique = true)]
    public partial class IntuneComplianceAgentlessProfileSettingsEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Paired with SettingId in a unique index, so a profile holds each setting at most once.
        /// Saving a duplicate pair fails.
        /// </summary>
        public int ProfileId { get; set; }
        public int SettingId { get; set; }
        public string SettingValue { get; set; }

        [ForeignKey(nameof(ProfileId))]
        [InverseProperty(nameof(IntuneComplianceAgentlessProfileEntity.IntuneComplianceAgentlessProfileSettings))]
        public virtual IntuneComplianceAgentlessProfileEntity Profile { get; set; }
        [ForeignKey(nameof(SettingId))]
        [InverseProperty(nameof(IntuneComplianceSettingEntity.IntuneComplianceAgentlessProfileSettings))]
        public virtual IntuneComplianceSettingEntity Setting { get; set; }
    }
}
