/*
 * Maps one setting value within a device template. Each row links the template to a settings
 * catalog entry and holds the value as a string.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneDeviceTemplateSetting")]
    [Index(nameof(DeviceTemplateId), nameof(SettingsCatalogId), Name = "UQ_IntuneDeviceTemplateSetting_DeviceTemplate_Catalog", IsUnique = true)]
    public partial class IntuneDeviceTemplateSettingEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Paired with SettingsCatalogId in a unique index, so each catalog entry appears at most
        /// once per template. The database rejects a duplicate pair on save.
        /// </summary>
        public int DeviceTemplateId { get; set; }
        public int SettingsCatalogId { get; set; }
        public string SettingValue { get; set; }

        [ForeignKey(nameof(DeviceTemplateId))]
        [InverseProperty(nameof(IntuneDeviceTemplateEntity.IntuneDeviceTemplateSetting))]
        public virtual IntuneDeviceTemplateEntity DeviceTemplate { get; set; }
        [ForeignKey(nameof(SettingsCatalogId))]
        [InverseProperty(nameof(IntuneSettingsCatalogEntity.IntuneDeviceTemplateSetting))]
        public virtual IntuneSettingsCatalogEntity SettingsCatalog { get; set; }
    }
}
