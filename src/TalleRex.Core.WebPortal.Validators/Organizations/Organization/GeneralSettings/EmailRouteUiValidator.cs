/*
 * Validates an EmailRouteUi: Type and Name are always required, and the port, size and
 * authentication rules apply only to SMTP routes.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.GeneralSettings
{
    public class EmailRouteUiValidator : AbstractValidator<EmailRouteUi>
    {
        public EmailRouteUiValidator()
        {
            RuleFor(model => model.Type).NotEmpty();
            RuleFor(model => model.Name).NotEmpty();

            When(x => x.RouteType == EmailSecurityType.Smtp, () =>
            {
                When(x => !x.IsSizeUnlimited, () =>
                {
                    // Zero passes; when IsSizeUnlimited is set, any MaxMessageSize is accepted.
                    RuleFor(model => model.MaxMessageSize).GreaterThanOrEqualTo(0);
                });
                RuleFor(model => model.Port).GreaterThanOrEqualTo(1);

                When(x => x.IsRequireAuth, () =>
                {
                    RuleFor(model => model.AuthUsername).NotEmpty();
                    // The password pair is checked when the stored password is not reused, and
                    // also whenever Id is 0, even if UseExistingAuthPassword is set.
                    When(x => !x.UseExistingAuthPassword || x.Id == 0, () =>
                    {
                        RuleFor(model => model.AuthPassword).NotEmpty();
                        RuleFor(model => model.AuthConfirmPassword).NotEmpty().Equal(x => x.AuthPassword);
                    });
                });
            });
        }


    }
}
