/*
 * Links a subscription, an opportunity and a renewal date to an Exchange organization in
 * O365SubscriptionOpportunities, with a generated int Id and a required OrgItemId foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// The unique index rejects a second row with the same SubscriptionId, OpportunityId and
  /// RenewDateOffset when changes are saved. The same subscription and opportunity with a different
  /// RenewDateOffset is accepted.
  /// </summary>
  [Index(nameof(SubscriptionId), nameof(OpportunityId), nameof(RenewDateOffset), Name = "O365SubscriptionOpportunities_IX", IsUnique = true)]
  [Table("O365SubscriptionOpportunities")]
  public class O365SubscriptionOpportunitiesEntity
  {
    
    [Key]
    public int Id { get; set; }

    public Guid SubscriptionId { get; set; }

    public int OpportunityId { get; set; }

    public DateTimeOffset RenewDateOffset { get; set; }

    public int OrgItemId { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("O365SubscriptionOpportunities")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; }
  }
}
