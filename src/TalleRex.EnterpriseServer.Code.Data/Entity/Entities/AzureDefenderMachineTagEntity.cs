using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderMachineTag")]
public class AzureDefenderMachineTagEntity
{
    [Key]
    public int Id { get; set; }
}
