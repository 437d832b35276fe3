/*
 * Pairs a background task with its log records; both start non-null, as a new task and an empty
 * array.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Tasks
{
    public class BackgroundTaskAndLogRecordsUi
    {
        public BackgroundTaskUi Task { get; set; } = new BackgroundTaskUi();

        public BackgroundTaskLogRecordUi[] Log { get; set; } = [];
    }
}
