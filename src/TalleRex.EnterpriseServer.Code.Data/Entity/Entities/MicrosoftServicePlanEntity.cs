/*
 * Maps a MicrosoftServicePlan row keyed by a varchar(40) Id, which product link rows reference
 * through MicrosoftServicePlanId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("MicrosoftServicePlan")]
public class MicrosoftServicePlanEntity
{
    [Key]
    [Unicode(false)]
    [StringLength(40)]
    public string Id { get; set; }

    [StringLength(512)]
    public string StringId { get; set; }

    [StringLength(2048)]
    public string Name { get; set; }
}
