using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("RDSCollectionSettings")]
public class RDSCollectionSettingsEntity
{
    [Key]
    public int ID { get; set; }

    public int RDSCollectionId { get; set; }

    [ForeignKey("RDSCollectionId")]
    [InverseProperty("RDSCollectionSettings")]
    public virtual RDSCollectionsEntity RdsCollection { get; set; } = null!;
}
