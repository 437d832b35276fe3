/*
 * Validates a cloud folder file check report model by including the report schedule rules, adding
 * none of its own.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Validators.Organizations.CloudFolders;

public class CloudFolderFileCheckReportModelValidator : AbstractValidator<CloudFolderFileCheckReportModel>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudFolderFileCheckReportModelValidator" /> class.
    /// </summary>
    public CloudFolderFileCheckReportModelValidator(IStringLocalizer<ReportScheduleModelValidator> localize)
    {
        // Include relies on the model being a ReportScheduleModel; the localizer is passed through
        // so messages come from the schedule validator's resources.
        Include(new ReportScheduleModelValidator(localize));
    }

    #endregion
}
