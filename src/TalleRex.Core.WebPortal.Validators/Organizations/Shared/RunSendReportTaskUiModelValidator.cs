/*
 * FluentValidation rules for a report-sending task's schedule: weekdays must be picked when the
 * schedule is weekly, the month day must be 1 to 31 when it is monthly, and the maximum execution
 * time must be positive for any schedule.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using ScheduleWeekDaysUi = TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleWeekDaysUi;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Shared;

public class RunSendReportTaskUiModelValidator : AbstractValidator<RunSendReportTaskUiModel>
{
	public RunSendReportTaskUiModelValidator(IStringLocalizer<RunSendReportTaskUiModelValidator> localize)
	{
		RuleFor(model => model.WeekDays).Custom((weekDays, context) =>
		{
			// GetValueOrDefault turns a null Schedule into the enum's zero value, so an unset
			// schedule gets these checks only if that value is Weekly or Monthly.
			if (context.InstanceToValidate.Schedule.GetValueOrDefault() == ScheduleTypeUi.Weekly && weekDays == ScheduleWeekDaysUi.None)
			{
				context.AddFailure(localize["WeekDayNotSelected"]);
			}
		});

		RuleFor(model => model.MonthDay).LessThanOrEqualTo(31).When(model => model.Schedule.GetValueOrDefault() == ScheduleTypeUi.Monthly);
		RuleFor(model => model.MonthDay).GreaterThan(0).When(model => model.Schedule.GetValueOrDefault() == ScheduleTypeUi.Monthly);
		RuleFor(model => model.MaxExecutionTimeInSeconds).GreaterThan(0);
	}
}
