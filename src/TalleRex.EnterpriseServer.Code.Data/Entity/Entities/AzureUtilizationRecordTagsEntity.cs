/*
 * Maps one tag of a utilization record to a row keyed by the record and the tag name, so a record
 * holds at most one value per tag name.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// PrimaryKey fixes the composite key order as UtilizationRecordId, then Name.
    /// </summary>
    [Table("AzureUtilizationRecordTags")]
    [PrimaryKey(nameof(UtilizationRecordId), nameof(Name))]
    public class AzureUtilizationRecordTagsEntity
    {
        [Key]
        public long UtilizationRecordId { get; set; }

        [Key]
        [StringLength(50)]
        public string Name { get; set; }
        
        [StringLength(50)]
        public string Value { get; set; }
        
        [ForeignKey("UtilizationRecordId")]
        [InverseProperty("AzureUtilizationRecordTags")]
        public virtual AzureUtilizationRecordsEntity UtilizationRecord { get; set; }
    }
}
