/*
 * Maps a named device template for a platform type, marked by BaselinePolicy. Its settings are
 * held as IntuneDeviceTemplateSetting rows that point at catalog entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneDeviceTemplate")]
    public partial class IntuneDeviceTemplateEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(200)]
        public string Name { get; set; }
        public int PlatformType { get; set; }
        public bool BaselinePolicy { get; set; }

        /// <summary>
        /// Starts as an empty list, so settings can be added to a new template without a null
        /// check.
        /// </summary>
        [InverseProperty(nameof(IntuneDeviceTemplateSettingEntity.DeviceTemplate))]
        public virtual ICollection<IntuneDeviceTemplateSettingEntity> IntuneDeviceTemplateSetting { get; set; } = new List<IntuneDeviceTemplateSettingEntity>();
    }
}
