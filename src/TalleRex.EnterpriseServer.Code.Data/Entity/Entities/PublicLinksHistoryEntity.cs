/*
 * Maps one visit to a public link, with the visit time and the client address, attached to its
 * link through PublicLinkId.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Visit log for <see cref="PublicLinksEntity"/> (guest link was opened).
/// </summary>
[Table("PublicLinksHistory")]
public class PublicLinksHistoryEntity
{
	[Key]
	public int Id { get; set; }

	public int PublicLinkId { get; set; }

	[Column(TypeName = "datetime")]
	public DateTime VisitTime { get; set; }

	/// <summary>
	/// 45 characters fit the longest text form of an IPv6 address, so both IPv4 and IPv6 addresses
	/// fit.
	/// </summary>
	[StringLength(45)]
	public string IpAddress { get; set; }

	[ForeignKey("PublicLinkId")]
	[InverseProperty("PublicLinksHistory")]
	public virtual PublicLinksEntity PublicLink { get; set; }
}
