using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureUtilizationRecordAccountsData")]
public class AzureUtilizationRecordAccountsDataEntity
{
    [Key]
    public int Id { get; set; }

    public int AccountStatementId { get; set; }

    [ForeignKey("AccountStatementId")]
    [InverseProperty("AzureUtilizationRecordAccountsData")]
    public virtual AzureAccountStatementsEntity AccountStatement { get; set; } = null!;
}
