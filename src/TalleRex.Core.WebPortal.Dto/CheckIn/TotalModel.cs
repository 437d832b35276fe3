/*
 * Weekly totals row for one employee: a required day model for each weekday, the hour totals, PTO
 * state, unlock and approval details, utilization rate text and a pending-overtime flag.
 */
using TalleRex.Core.WebPortal.Dto.Organizations;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TotalModel
    {
        /// <summary>
        /// Returns DisplayName and falls back to Identifier only when DisplayName is null, so an
        /// empty DisplayName is still returned. It reads Employee, which the required modifier
        /// makes callers set.
        /// </summary>
        public string EmployeeIdentifier => Employee.DisplayName ?? Employee.Identifier;

        public required Organizations.Organization.EmployeeUi Employee { get; set; }

        public required WeekDayModel Monday { get; set; }
        public required WeekDayModel Tuesday { get; set; }
        public required WeekDayModel Wednesday { get; set; }
        public required WeekDayModel Thursday { get; set; }
        public required WeekDayModel Friday { get; set; }
        public required WeekDayModel Saturday { get; set; }
        public required WeekDayModel Sunday { get; set; }

        public TimeSpan? Total { get; set; }
        public TimeSpan? ConnectWiseTotal { get; set; }
        public TimeSpan? ConnectWisePTOTotal { get; set; }
        public bool HasApprovedPto { get; set; }

        public bool WeekUnlocked { get; set; }

        public string? ApprovedBy { get; set; }
        
        public DateTime? ApprovedDate { get; set; }
        
        public string? UtilizationRate { get; set; }
        
        public bool HasPendingOvertimeRequests { get; set; }
    }
}
