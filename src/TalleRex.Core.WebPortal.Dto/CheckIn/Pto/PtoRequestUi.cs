/*
 * A PTO request as listed to a user: requester, date range, reason, status, creation and update
 * times, approver details, comment, swap arrangement, and flags saying whether it can be cancelled
 * or approved.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn.Pto
{
    public class PtoRequestUi
    {
        public int Id { get; set; }
        
        public int UserId { get; set; }

        public string? UserFullName { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public string? Reason { get; set; }

        public PtoRequestStatusUi Status { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// ApprovedBy holds only an id; the approver's display name is sent separately in
        /// ApprovedByFullName.
        /// </summary>
        public int? ApprovedBy { get; set; }

        public string? ApprovedByFullName { get; set; }

        public DateTime? ApprovedDate { get; set; }

        public string? Comment { get; set; }

        public bool CanCancel { get; set; }
        public bool CanApprove { get; set; }
        public string? OnCallSwapArrangement { get; set; }
    }
}
