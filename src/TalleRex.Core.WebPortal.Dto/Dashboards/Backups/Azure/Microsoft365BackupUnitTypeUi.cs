/*
 * Microsoft 365 backup units: mailbox, OneDrive or SharePoint site.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

public enum Microsoft365BackupUnitTypeUi
{
    Mailbox,
    OneDrive,
    SharePointSite,
}
