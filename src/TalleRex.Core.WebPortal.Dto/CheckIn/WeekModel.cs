/*
 * A user's week: a WeekDayModel for each day, weekly totals, and flags for unlock state, hourly
 * rate type, pending overtime and whether to compute utilization, plus the utilization text and a
 * count of past-due unlocked weeks.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class WeekModel
    {
        public required WeekDayModel Monday { get; set; }
        public required WeekDayModel Tuesday { get; set; }
        public required WeekDayModel Wednesday { get; set; }
        public required WeekDayModel Thursday { get; set; }
        public required WeekDayModel Friday { get; set; }
        public required WeekDayModel Saturday { get; set; }
        public required WeekDayModel Sunday { get; set; }
        /// <summary>
        /// Total and the next total are required. The PTO total defaults to zero and every flag
        /// defaults to false.
        /// </summary>
        public required TimeSpan Total { get; set; }
        public required TimeSpan ConnectWiseTotal { get; set; }
        public TimeSpan ConnectWisePTOTotal { get; set; }
        public bool IsUnlocked { get; set; }
        public bool IsHourlyEmployeeRateType { get; set; }

        public bool HasPendingOvertimeRequests { get; set; }

        public string? UtilizationRate { get; set; }

        public bool CalculateUtilizationRate { get; set; }

        public int PastDueUnlockedWeeksCount { get; set; }
    }
}
