/*
 * Hours view of a time entry: ids, start, lunch reservation, lunch point, lunch duration and
 * on-lunch state, and its check points.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TimeEntryHoursModel
    {
        public int Id { get; set; } = 0;

        public int AccountId { get; set; } = 0;

        public LunchReserveUi? LunchReserve { get; set; }

        public DateTimeOffset? StartDate { get; set; }

        public TimeEntryPointUi? DayLunch { get; set; }
        public TimeSpan? LunchDuration { get; set; }

        public bool IsOnTheLunch { get; set; } = false;

        /// <summary>
        /// Starts as an empty list, so it is not null when no points were added.
        /// </summary>
        public List<CheckPointModel> TimeEntryPoints { get; set; } = new List<CheckPointModel>();
    }
}
