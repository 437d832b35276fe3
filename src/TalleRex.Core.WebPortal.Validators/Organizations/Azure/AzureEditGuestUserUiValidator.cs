/*
 * Validates the guest user edit form: a display name is always required, and the expiration in
 * days is checked only when the form marks expiration as defined.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Azure;

public class AzureEditGuestUserUiValidator : AbstractValidator<EditGuestUserUi>
{
    #region .ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="AzureEditGuestUserUiValidator" /> class.
    /// </summary>
    public AzureEditGuestUserUiValidator(IStringLocalizer<EditGuestUserUi> localize)
    {
        RuleFor(x => x.DisplayName).NotEmpty();

        When(x => x.IsExpirationDefined, () =>
        {
            // NotNull, GreaterThan and LessThan together accept 1 through 9998; both bounds reuse
            // one localized message, so 0 and 9999 fail with the same text.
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
