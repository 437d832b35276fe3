/*
 * Records extra subscription GUIDs for an organization item, each with an optional friendly name.
 * The unique index on OrgItemId and AdditionalSubscriptionId stops the same subscription being
 * stored twice for one item, while the primary key is a separate integer.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureAdditionalSubscriptions")]
[Index("OrgItemId", "AdditionalSubscriptionId", Name = "AzureAdditionalSubscriptions_IX", IsUnique = true)]
public partial class AzureAdditionalSubscriptionsEntity
{
    [Key]
    public int OrgItemIdForAdditionalSubscription { get; set; }

    public int OrgItemId { get; set; }

    public Guid AdditionalSubscriptionId { get; set; }

    [StringLength(256)]
    public string? FriendlyName { get; set; }
}
