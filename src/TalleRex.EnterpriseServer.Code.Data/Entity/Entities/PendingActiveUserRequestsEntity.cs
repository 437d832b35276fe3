using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PendingActiveUserRequests")]
	public class PendingActiveUserRequestsEntity
	{
		[Key]
		public int Id { get; set; }

		/// <summary>
		/// 1 = User
		/// 2 = Distribution
		/// 3 = Unified
		/// </summary>
		public int Type { get; set; }

		public int OrganizationId { get; set; }

		[StringLength(256)]
		public string Username { get; set; }

		[StringLength(256)]
		public string Email { get; set; }

		/// <summary>
		/// 1 = Selfservice
		/// 2 = Automatically
		/// 3 = Manually
		/// </summary>
		public int Source { get; set; }

		/// <summary>
		/// JSON object with data for User, Distribution or Unified mastercopy
		/// </summary>
		public string Payload { get; set; }

		public int? SubmittedByUserId { get; set; }

		public DateTimeOffset CreatedDate { get; set; }

		/// <summary>
		/// 0 = New pending request
		/// 1 = Request is in process (viewed by administrator)
		/// 2 = Request has been rejected by administrator (with comment)
		/// 3 = Request was approved and successfully completed
		/// 4 = Request has been deleted (system don't remove this object from database, need keep request for some time)
		/// </summary>
		public int Status { get; set; }

		/// <summary>
		/// Nullable, like ProcessedByUserId, so a request can exist with no processing recorded.
		/// </summary>
		public DateTimeOffset? ProcessedDate { get; set; }

		public int? ProcessedByUserId { get; set; }

		/// <summary>
		/// ActivationDate and ScheduledDisableDate are optional; null means no date was set.
		/// </summary>
		public DateTimeOffset? ActivationDate { get; set; }

		public DateTimeOffset? ScheduledDisableDate { get; set; }

		/// <summary>
		/// Rejection reason text entered by the processing administrator.
		/// Null/empty when the request was not rejected.
		/// </summary>
		public string RejectionReason { get; set; }

		[ForeignKey("OrganizationId")]
		[InverseProperty("PendingActiveUserRequests")]
		public virtual ServiceItemsEntity Organization { get; set; }

		/// <summary>
		/// One-to-one: the unique ItemId index on the ticket table allows at most one ticket per
		/// request, so this is a single reference that may be null.
		/// </summary>
		[InverseProperty("Item")]
		public virtual PendingActiveUserRequestConnectWiseTicketsEntity PendingActiveUserRequestConnectWiseTickets { get; set; }

		/// <summary>
		/// Both user navigations target UsersEntity; their distinct InverseProperty names tell EF
		/// Core which UsersEntity collection each one pairs with.
		/// </summary>
		[ForeignKey("ProcessedByUserId")]
		[InverseProperty("PendingActiveUserRequestsProcessedByUser")]
		public virtual UsersEntity ProcessedByUser { get; set; }

		[ForeignKey("SubmittedByUserId")]
		[InverseProperty("PendingActiveUserRequestsSubmittedByUser")]
		public virtual UsersEntity SubmittedByUser { get; set; }
	}
}
