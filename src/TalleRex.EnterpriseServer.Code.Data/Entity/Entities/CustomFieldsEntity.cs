/*
 * Maps a CustomFields row giving a display name to a custom field number, optionally tied to an
 * item since ItemId is nullable and has no navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("CustomFields")]
    public class CustomFieldsEntity
    {
        [Key]
        public int Id { get; set; }
        public int CustomFieldId { get; set; }
        [StringLength(100)]
        public string DisplayName { get; set; }
        public int? ItemId { get; set; }
    }
}
