/*
 * A job's Guid VeeamId, its Name, and a subscription warning status kept as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365
{
    public class VeeamO365JobUi
    {
        public Guid VeeamId { get; set; }

        public string Name { get; set; }
        public string SubsciptionWarningStatus { get; set; }
    }
}
