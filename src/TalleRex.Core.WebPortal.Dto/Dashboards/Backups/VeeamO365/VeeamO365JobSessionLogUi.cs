/*
 * One log entry of a job session: the session's Guid, optional UTC start and end times, and a
 * title.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365
{
    public class VeeamO365JobSessionLogUi
    {
        public Guid VeeamId { get; set; }

        public DateTime? StartDateUtc { get; set; }

        public DateTime? EndDateUtc { get; set; }

        public string Title { get; set; }
    }
}
