/*
 * A time entry with account, editor, type, a start and an optional end, last update, and its check
 * points, which start empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TimeEntryUi
    {
        public int Id { get; set; }
        public int AccountId { get; set; }
        public int? EditorId { get; set; }

        public string? EditorName { get; set; }

        public TypeUi TypeUi { get; set; }

        public DateTimeOffset StartDate { get; set; }
        /// <summary>
        /// EndDate is nullable, so an entry can exist without an end.
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public List<TimeEntryPointUi> CheckPoints { get; set; } = new List<TimeEntryPointUi>();
    }
}
