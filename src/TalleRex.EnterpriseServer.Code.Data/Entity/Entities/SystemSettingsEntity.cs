/*
 * Maps a SystemSettings row holding one named property value, as text and optionally as an
 * integer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The composite key is SettingsName plus PropertyName, so each property name is unique within
    /// one settings group.
    /// </summary>
    [PrimaryKey("SettingsName", "PropertyName")]
    [Table("SystemSettings")]
    public class SystemSettingsEntity
    {
        [Key]
        [StringLength(50)]
        public string SettingsName { get; set; }

        [Key]
        [StringLength(50)]
        public string PropertyName { get; set; }

        /// <summary>
        /// ntext has no length cap, unlike the two 50-character key columns.
        /// </summary>
        [Column(TypeName = "ntext")]
        public string PropertyValue { get; set; }

        public int? PropertyValueInt { get; set; }
    }
}
