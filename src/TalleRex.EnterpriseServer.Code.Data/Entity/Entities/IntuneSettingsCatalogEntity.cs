/*
 * Maps one IntuneSettingsCatalog row: a setting definition with its identifiers, URIs, display
 * text and flags. Three collections are the inverse sides of navigations on other entities, two
 * through their SettingsCatalog property and one through IntuneSettingCatalog, so EF Core fills
 * them with the rows whose foreign key matches this Id.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneSettingsCatalog")]
    public class IntuneSettingsCatalogEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(100)]
        public string Platform { get; set; }
        [StringLength(255)]
        public string Category { get; set; }
        [StringLength(255)]
        public string Name { get; set; }
        [StringLength(1000)]
        public string DisplayName { get; set; }
        public string Description { get; set; }
        [StringLength(500)]
        public string SettingId { get; set; }
        [StringLength(500)]
        public string BaseUri { get; set; }
        [StringLength(500)]
        public string OffsetUri { get; set; }
        [StringLength(50)]
        public string UxBehavior { get; set; }
        /// <summary>
        /// Options and Description have no StringLength, so they map to unbounded columns, while
        /// the other strings here are capped at 50 to 1000 characters.
        /// </summary>
        public string Options { get; set; }
        [StringLength(500)]
        public string RootDefinitionId { get; set; }
        [StringLength(500)]
        public string SettingType { get; set; }
        public bool Deleted { get; set; }
        public bool MarkedAsDeprecated { get; set; }
        [StringLength(500)]
        public string DefaultValue { get; set; }
        [StringLength(50)]
        public string Visibility { get; set; }
        [StringLength(50)]
        public string Technologies { get; set; }

        /// <summary>
        /// Each collection starts as an empty List, so code can add to a newly constructed entity
        /// without a null check.
        /// </summary>
        [InverseProperty("SettingsCatalog")]
        public virtual ICollection<IntuneAgentlessDeviceProfileSettingEntity> IntuneAgentlessDeviceProfileSetting { get; set; } = new List<IntuneAgentlessDeviceProfileSettingEntity>();
        [InverseProperty("SettingsCatalog")]
        public virtual ICollection<IntuneDeviceTemplateSettingEntity> IntuneDeviceTemplateSetting { get; set; } = new List<IntuneDeviceTemplateSettingEntity>();
        [InverseProperty("IntuneSettingCatalog")]
        public virtual ICollection<IntuneSettingsCatalogDependencyEntity> IntuneSettingsCatalogDependency { get; set; } = new List<IntuneSettingsCatalogDependencyEntity>();
    }
}
