/*
 * Stores package settings as name and value rows. Each row is one property inside one named
 * settings group of one package, keyed by all three parts in that order.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [PrimaryKey("PackageID", "SettingsName", "PropertyName")]
    [Table("PackageSettings")]
    public class PackageSettingsEntity
    {
        [Key]
        public int PackageID { get; set; }
        [Key]
        [StringLength(50)]
        public string SettingsName { get; set; }
        [Key]
        [StringLength(50)]
        public string PropertyName { get; set; }
        /// <summary>
        /// An ntext column, so values have no length cap, unlike the two 50-character key parts
        /// above.
        /// </summary>
        [Column(TypeName = "ntext")]
        public string PropertyValue { get; set; }
    }
}
