using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureLogAnalyticsWorkspaces")]
public class AzureLogAnalyticsWorkspacesEntity
{
    [Key]
    public int Id { get; set; }
}
