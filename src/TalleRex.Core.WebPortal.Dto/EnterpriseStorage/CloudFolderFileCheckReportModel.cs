/*
 * Report schedule settings extended with two flags for the cloud folder file check report.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class CloudFolderFileCheckReportModel : ReportScheduleModel
{
    public bool SendGlobalReport { get; set; }
    public bool ForceSendEmptyReport { get; set; }
}
