/*
 * Maps one setting value within an agentless device profile. Each row links the profile to a
 * settings catalog entry and stores the chosen value as a string.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneAgentlessDeviceProfileSetting")]
    [Index(nameof(DeviceProfileId), nameof(SettingsCatalogId), Name = "UQ_IntuneAgentlessDeviceProfileSetting_DeviceTemplate_Catalog", IsUnique = true)]
    public partial class IntuneAgentlessDeviceProfileSettingEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Together with SettingsCatalogId this pair is unique, so a catalog entry can appear at
        /// most once in a profile. Inserting the same pair a second time fails at the database.
        /// </summary>
        public int DeviceProfileId { get; set; }
        public int SettingsCatalogId { get; set; }
        public string SettingValue { get; set; }

        [ForeignKey(nameof(DeviceProfileId))]
        [InverseProperty(nameof(IntuneAgentlessDeviceProfileEntity.IntuneAgentlessDeviceProfileSetting))]
        public virtual IntuneAgentlessDeviceProfileEntity DeviceProfile { get; set; }
        [ForeignKey(nameof(SettingsCatalogId))]
        [InverseProperty(nameof(IntuneSettingsCatalogEntity.IntuneAgentlessDeviceProfileSetting))]
        public virtual IntuneSettingsCatalogEntity SettingsCatalog { get; set; }
    }
}
