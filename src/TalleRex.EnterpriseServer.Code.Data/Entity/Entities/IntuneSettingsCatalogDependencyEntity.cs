/*
 * Maps an IntuneSettingsCatalogDependency row, which ties one catalog setting to setting
 * identifiers held as plain strings of up to 500 characters.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneSettingsCatalogDependency")]
    public class IntuneSettingsCatalogDependencyEntity
    {
        [Key]
        public int Id { get; set; }
        public int IntuneSettingCatalogId { get; set; }
        [StringLength(500)]
        public string DependentOn { get; set; }
        [StringLength(500)]
        public string ParentSettingId { get; set; }
        [StringLength(500)]
        public string DependedOnBy { get; set; }
        public bool Required { get; set; }
        public bool IsOption { get; set; }

        /// <summary>
        /// IntuneSettingCatalogId is a non-nullable int, so EF Core makes this a required
        /// relationship: every dependency row must point at an existing catalog row, whose
        /// IntuneSettingsCatalogDependency collection is the inverse side.
        /// </summary>
        [ForeignKey("IntuneSettingCatalogId")]
        [InverseProperty("IntuneSettingsCatalogDependency")]
        public virtual IntuneSettingsCatalogEntity IntuneSettingCatalog { get; set; }
    }
}
