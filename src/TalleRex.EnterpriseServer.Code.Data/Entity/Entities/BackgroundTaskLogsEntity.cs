using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("BackgroundTaskLogs")]
public class BackgroundTaskLogsEntity
{
    [Key]
    public int ID { get; set; }
}
