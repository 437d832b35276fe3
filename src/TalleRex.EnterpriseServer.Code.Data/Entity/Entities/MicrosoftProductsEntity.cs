/*
 * Maps a MicrosoftProducts row, keyed by a varchar(40) string Id, together with its service-plan
 * link rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("MicrosoftProducts")]
public class MicrosoftProductsEntity
{
    [Key]
    [Unicode(false)]
    [StringLength(40)]
    public string Id { get; set; }

    [StringLength(512)] 
    public string StringId { get; set; }

    [StringLength(2048)]
    public string Name { get; set; }

    /// <summary>
    /// Here ForeignKey names MicrosoftProductId on the link entity, so EF Core loads the link rows
    /// whose MicrosoftProductId equals this Id.
    /// </summary>
    [ForeignKey("MicrosoftProductId")]
    public virtual IList<MicrosoftProductsServicePlansEntity> MicrosoftProductServicePlans { get; set; } = 
        new List<MicrosoftProductsServicePlansEntity>();
}
