/*
 * A start and end time; nothing here checks that StartTime comes before EndTime.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class StorageRestorableTimeRangeUi
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
