/*
 * Holds one nullable quota value per package and quota pair, under a composite key of PackageId
 * then QuotaId. No navigation properties or foreign keys are declared here.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CacheAllocatedQuotas")]
    [PrimaryKey(nameof(PackageId), nameof(QuotaId))]
    public class CacheAllocatedQuotasEntity
    {
        [Key]
        public int PackageId { get; set; }
        
        [Key]
        public int QuotaId { get; set; }
        
        public int? QuotaValue { get; set; }

    }
}
