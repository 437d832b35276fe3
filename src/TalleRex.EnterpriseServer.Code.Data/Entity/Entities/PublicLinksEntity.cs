using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Public, unauthenticated links such as guest invitation URLs.
/// Stored separately from portal users — these links are not accounts.
/// </summary>
[Table("PublicLinks")]
[Index("LinkHash", Name = "IX_PublicLinks_LinkHash")]
public class PublicLinksEntity
{
	/// <summary>
	/// The LinkHash index is not unique, so a lookup by hash can return more than one row and
	/// callers must handle that.
	/// </summary>
	[Key]
	public int Id { get; set; }

	/// <summary>
	/// Portal user that owns the link.
	/// </summary>
	public int UserId { get; set; }

	/// <summary>
	/// Full public URL.
	/// </summary>
	[StringLength(2048)]
	public string Link { get; set; }

	/// <summary>
	/// Lookup hash of <see cref="Link"/>.
	/// </summary>
	[StringLength(64)]
	public string LinkHash { get; set; }

	/// <summary>
	/// Link category.
	/// </summary>
	public int LinkType { get; set; }

	public DateTimeOffset CreatedDate { get; set; }

	/// <summary>
	/// Non-nullable, so every link carries an expiry; there is no stored "never expires" value.
	/// </summary>
	public DateTimeOffset ExpirationDate { get; set; }

	/// <summary>
	/// JSON snapshot of data captured at creation time.
	/// </summary>
	public string DataJson { get; set; }

	[ForeignKey("UserId")]
	[InverseProperty("PublicLinks")]
	public virtual UsersEntity User { get; set; }

	/// <summary>
	/// Visit rows pair with the PublicLink navigation on PublicLinksHistoryEntity by
	/// InverseProperty name.
	/// </summary>
	[InverseProperty("PublicLink")]
	public virtual ICollection<PublicLinksHistoryEntity> PublicLinksHistory { get; set; } = new List<PublicLinksHistoryEntity>();
}
