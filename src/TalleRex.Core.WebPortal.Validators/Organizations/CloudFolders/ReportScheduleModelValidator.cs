/*
 * Validates report delivery and scheduling: a recipient email list is needed only when no
 * notification groups are chosen, and schedule fields are checked only when scheduling is enabled.
 * Nested When blocks make the weekly and monthly checks depend on both conditions.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Validators.Organizations.CloudFolders;

public class ReportScheduleModelValidator : AbstractValidator<ReportScheduleModel>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportScheduleModelValidator" /> class.
    /// </summary>
    public ReportScheduleModelValidator(IStringLocalizer<ReportScheduleModelValidator> localize)
    {
        // NotificationGroupIds must not be null because its Length is read; an empty array makes
        // Email required and pattern-checked, with bad lists reported by the localized
        // InvalidEmailAddresses message.
        When(x => x.NotificationGroupIds.Length == 0, () => 
            RuleFor(x => x.Email).NotEmpty()
                .Matches("^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}(?:[,;]\\s*([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15})*$").WithMessage(localize["InvalidEmailAddresses"]));

        When(x => x.EnableSchedule, () =>
        {
            RuleFor(x => x.StartTime).NotEmpty();

            // WeekDay is required only for weekly schedules and MonthDay only for monthly ones;
            // other schedule types need just StartTime.
            When(x => x.ScheduleType == ScheduleTypeUi.Weekly, () => 
                RuleFor(x => x.WeekDay).NotEmpty());
            When(x => x.ScheduleType == ScheduleTypeUi.Monthly, () => 
                RuleFor(x => x.MonthDay).NotEmpty());
        });
    }

    #endregion
}
