/*
 * Maps the join table between products and service plans, with one row for each pairing.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The composite key over both ids lets a product list a given service plan only once. The [Key]
/// attributes below name the same two columns.
/// </summary>
[PrimaryKey(nameof(MicrosoftProductId), nameof(MicrosoftServicePlanId))]
[Table("MicrosoftProductsServicePlans")]
public class MicrosoftProductsServicePlansEntity
{
    [Key]
    [Unicode(false)]
    [StringLength(40)]
    public string MicrosoftProductId { get; set; }

    [Key]
    [Unicode(false)]
    [StringLength(40)]
    public string MicrosoftServicePlanId { get; set; }

    [ForeignKey("MicrosoftServicePlanId")]
    public virtual MicrosoftServicePlanEntity MicrosoftServicePlan { get; set; }

    [InverseProperty("MicrosoftProductServicePlans")]
    public virtual MicrosoftProductsEntity MicrosoftProduct { get; set; }
}
