/*
 * Object status within a job session, valued 1 to 3.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

public enum VeeamO365JobSessionObjectStatusUi
{
    Success = 1,
    Warning = 2,
    Failed = 3,
}
