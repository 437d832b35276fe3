/*
 * Report schedule settings with switches for shared and personal folders, both true by default.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class CloudFolderReportModel : ReportScheduleModel
{
    public bool IncludeSharedFolders { get; set; } = true;
    public bool IncludePersonalFolders { get; set; } = true;
}
