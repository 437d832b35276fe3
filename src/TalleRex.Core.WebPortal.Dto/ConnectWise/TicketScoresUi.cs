/*
 * Names the ticket score ids, numbered by position from Net (0) to FirstResolutionSLA (22), so
 * inserting or reordering a member renumbers every one after it.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    /// <summary>
    /// Positional score ids; Net is 0.
    /// </summary>
    public enum TicketScoresUi
    {
        Net,
        AvgTPH,
        MaxLoad,
        Tickets,
        Created,
        Resolved,
        ResolvedUnassigned,
        Scheduled,
        Emergency,
        NotAssigned,
        HighPriority,
        EmergencyOver48h,
        HighPriorityOver48h,
        TotalNotCanceled,
        ScheduleAdherence,
        IntentTime,
        ApprovalQuoteTime,
        SLAStatementMet,
        ResponseSLA,
        ResolutionSLA,
        ResolutionPlanSLA,
        FirstResponseSLA,
        /// <summary>
        /// The last member, 22; new scores go after it.
        /// </summary>
        FirstResolutionSLA,
    }
}
