/*
 * Two reason codes valued 1 and 2; 0 is not a member.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;

public enum BackupReportObjectReasonCodeUi
{
    Reason1 = 1,
    Reason2 = 2,
    
}
