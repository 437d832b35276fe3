using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureEcInvoiceItems")]
public class AzureEcInvoiceItemsEntity
{
    [Key]
    public int Id { get; set; }
}
