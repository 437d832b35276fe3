/*
 * Describes one service's health state and its list of issues, which starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class ServiceHealthUi
    {
        public string Id { get; set; } = string.Empty;
        public string Service { get; set; } = string.Empty;
        public ServiceHealthStatuses Status { get; set; }
        public ServiceHealthIssueUi[] Issues { get; set; } = System.Array.Empty<ServiceHealthIssueUi>();
    }
}
