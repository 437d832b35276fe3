/*
 * Validates a cloud folder report model solely through the shared report schedule rules.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Validators.Organizations.CloudFolders;

public class CloudFolderReportModelValidator : AbstractValidator<CloudFolderReportModel>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudFolderReportModelValidator" /> class.
    /// </summary>
    public CloudFolderReportModelValidator(IStringLocalizer<ReportScheduleModelValidator> localize)
    {
        // A new schedule validator is built per instance with the same localizer, so any change to
        // ReportScheduleModelValidator also changes this model's validation.
        Include(new ReportScheduleModelValidator(localize));
    }

    #endregion
}
