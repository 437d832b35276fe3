/*
 * Validates the guest invite form: email address and display name must be non-empty, and the
 * expiration in days is checked only when expiration is defined.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure;

public class AzureInviteGuestUserUiValidator : AbstractValidator<InviteGuestUserUi>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="AzureInviteGuestUserUiValidator" /> class.
    /// </summary>
    public AzureInviteGuestUserUiValidator(IStringLocalizer<InviteGuestUserUi> localize)
    {
        RuleFor(x => x.EmailAddress).NotEmpty();
        RuleFor(x => x.DisplayName).NotEmpty();

        // With the flag false the expiration value is ignored, so any number or null passes; with
        // it true only 1 to 9998 is accepted, each out-of-range value reporting the same localized
        // message.
        When(x => x.IsExpirationDefined, () =>
        {
            RuleFor(model => model.ExpirationTimeInDays)
                .NotNull()
                .GreaterThan(0)
                .WithMessage(localize.GetString("ExpirationTimeInDaysGreaterThanZero"))
                .LessThan(9999)
                .WithMessage(localize.GetString("ExpirationTimeInDaysGreaterThanZero"));
        });
    }

    #endregion
}
