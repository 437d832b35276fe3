/*
 * Maps the external ticket record for one pending active-user request. The unique index on ItemId
 * allows at most one ticket row per request, which is why the request side holds a single
 * reference and not a collection.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PendingActiveUserRequestConnectWiseTickets")]
	[Index("ItemId", Name = "UX_PendingActiveUserRequestConnectWiseTickets_ItemId", IsUnique = true)]
	public class PendingActiveUserRequestConnectWiseTicketsEntity
	{
		[Key]
		public int Id { get; set; }

		public int ItemId { get; set; }

		[StringLength(50)]
		public string TicketId { get; set; }

		public DateTimeOffset CreatedDate { get; set; }

		public bool IsTicketClosed { get; set; }

		[ForeignKey("ItemId")]
		[InverseProperty("PendingActiveUserRequestConnectWiseTickets")]
		public virtual PendingActiveUserRequestsEntity Item { get; set; }
	}
}
