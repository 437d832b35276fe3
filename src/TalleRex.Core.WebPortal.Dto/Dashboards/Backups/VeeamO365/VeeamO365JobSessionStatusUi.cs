/*
 * Job session states with explicit values 1 to 8, so 0 matches none of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

public enum VeeamO365JobSessionStatusUi
{
    Stopped = 1,
    Running = 2,
    Success = 3,
    Failed = 4,
    Warning = 5,
    NotConfigured = 6,
    Disconnected = 7,
    Queued = 8
}
