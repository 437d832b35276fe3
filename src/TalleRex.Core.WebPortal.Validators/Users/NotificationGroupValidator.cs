/*
 * Checks a notification group's Name: it must not be empty and may hold at most 100 characters.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class NotificationGroupValidator : AbstractValidator<NotificationGroupUi>
{
	public NotificationGroupValidator()
	{
		RuleFor(model => model.Name).NotEmpty().MaximumLength(100);
	}
}
