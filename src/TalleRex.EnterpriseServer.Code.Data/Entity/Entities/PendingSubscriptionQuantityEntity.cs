using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Pending target quantity for a CSP subscription addon.
/// One row per (ItemId, OfferId), enforced by a unique index.
/// </summary>
[Table("PendingSubscriptionQuantities")]
[Index("ItemId", "OfferId", Name = "PendingSubscriptionQuantities_IX", IsUnique = true)]
public class PendingSubscriptionQuantityEntity
{
	/// <summary>
	/// Inserting a second row for an existing (ItemId, OfferId) pair fails on the unique index, so
	/// a changed target must update the existing row.
	/// </summary>
	[Key]
	public int Id { get; set; }

	/// <summary>Item ID of the hosting subscription service.</summary>
	public int ItemId { get; set; }

	/// <summary>CSP offer ID (e.g. "Microsoft_365_E3_(no_Teams)").</summary>
	[StringLength(200)]
	public string OfferId { get; set; }

	/// <summary>Target quantity to apply.</summary>
	public int TargetQuantity { get; set; }

	public DateTimeOffset UpdatedUtc { get; set; }
}
