using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("BackgroundTasks")]
public class BackgroundTasksEntity
{
    [Key]
    public int ID { get; set; }

    [InverseProperty("Task")]
    public virtual ICollection<BackgroundTaskParametersEntity> BackgroundTaskParameters { get; set; } = new List<BackgroundTaskParametersEntity>();

    [InverseProperty("Task")]
    public virtual ICollection<BackgroundTaskStackEntity> BackgroundTaskStack { get; set; } = new List<BackgroundTaskStackEntity>();
}
