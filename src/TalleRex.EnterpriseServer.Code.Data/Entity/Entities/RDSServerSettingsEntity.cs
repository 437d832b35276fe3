using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("RDSServerSettings")]
public class RDSServerSettingsEntity
{
    [Key]
    public int ID { get; set; }
}
