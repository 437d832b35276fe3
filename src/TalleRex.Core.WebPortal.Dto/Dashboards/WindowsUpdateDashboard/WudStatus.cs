/*
 * Update status levels: Current, Exposed, Critical, with Unknown last.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

public enum WudStatus
{
    Current,
    Exposed,
    Critical,
    Unknown
}
