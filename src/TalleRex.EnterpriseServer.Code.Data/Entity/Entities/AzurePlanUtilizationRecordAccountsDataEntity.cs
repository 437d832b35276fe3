using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzurePlanUtilizationRecordAccountsData")]
public class AzurePlanUtilizationRecordAccountsDataEntity
{
    [Key]
    public int Id { get; set; }
}
