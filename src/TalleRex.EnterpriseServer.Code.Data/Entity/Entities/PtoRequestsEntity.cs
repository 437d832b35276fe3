/*
 * Maps a user's time-off request for a date range, with its approval details and the ids of linked
 * schedule and time entries in an external system. The indexes on creation date (descending),
 * start date, status and user serve filtering and newest-first listing.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PtoRequests")]
	[Index("CreatedDate", Name = "IX_PtoRequests_CreatedDate", AllDescending = true)]
	[Index("DateFrom", Name = "IX_PtoRequests_DateFrom")]
	[Index("Status", Name = "IX_PtoRequests_Status")]
	[Index("UserId", Name = "IX_PtoRequests_UserId")]
	public class PtoRequestsEntity
	{
		[Key]
		public int Id { get; set; }

		public int UserId { get; set; }

		public DateTime DateFrom { get; set; }

		public DateTime DateTo { get; set; }

		[StringLength(1000)]
		public string Reason { get; set; }

		public int Status { get; set; }

		public DateTime CreatedDate { get; set; }

		public int? ApprovedBy { get; set; }

		public DateTime? ApprovedDate { get; set; }

		public DateTime UpdatedDate { get; set; }

		public int? ConnectWiseScheduleEntryId { get; set; }

		/// <summary>
		/// The entry-id columns are strings of at most 500 characters, so more than one id can be
		/// kept in a single column.
		/// </summary>
		[StringLength(500)]
		public string ConnectWiseTimeEntryIds { get; set; }

		[StringLength(500)]
		public string ConnectWisePersonalTimeEntryIds { get; set; }

		[StringLength(1000)]
		public string OnCallSwapArrangement { get; set; }

		/// <summary>
		/// Two navigations point at UsersEntity, so each one names its own inverse collection to
		/// keep the approver and requester relations apart.
		/// </summary>
		[ForeignKey("ApprovedBy")]
		[InverseProperty("PtoRequestsApprovedByNavigation")]
		public virtual UsersEntity ApprovedByNavigation { get; set; }

		[ForeignKey("UserId")]
		[InverseProperty("PtoRequestsUser")]
		public virtual UsersEntity User { get; set; }
	}
}
