/*
 * Veeam backup metric kinds: None is 0, followed by five others.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public enum VeeamBackupMetricType
    {
        None,
        Offline,
        ConnectError,
        LicenseError,
        LowSpace,
        NotSeen,
    }
}
