/*
 * Validates a scheduled task: name, task id and start date must be non-empty, weekly schedules
 * need at least one weekday, and monthly schedules need a month day from 1 to 31.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Validators.ScheduledTask;

public class ScheduledTaskValidator : AbstractValidator<ScheduleInfoUi>
{
	private const int _maxMonthDay = 31;

	public ScheduledTaskValidator(IStringLocalizer<ScheduledTaskValidator> localize)
	{
		RuleFor(task => task.ScheduleName).NotEmpty();
		RuleFor(task => task.TaskId).NotEmpty();
		RuleFor(task => task.StartDate).NotEmpty();

		RuleFor(task => task.WeekDays).Custom((weekDays, context) =>
		{
			if (context.InstanceToValidate.ScheduleType == ScheduleTypeUi.Weekly && weekDays == ScheduleWeekDaysUi.None)
			{
				context.AddFailure(localize["WeekDayNotSelected"]);
			}
		});

		RuleFor(task => task.MonthDay).Custom((weekMonthDay, context) =>
		{
			if (context.InstanceToValidate.ScheduleType == ScheduleTypeUi.Monthly)
			{
				// For example 0 or 32 fails, while 31 passes even though some months are shorter.
				// Other schedule types skip this check.
				if (weekMonthDay < 1 || weekMonthDay > _maxMonthDay)
				{
					context.AddFailure(localize["MonthDayOutOfRange"]);
				}
			}
		});
	}
}
