/*
 * Validates a single email string with FluentValidation's ASP.NET Core compatible email check,
 * using a small read-only model that only carries the address being checked.
 */
using FluentValidation;
namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.GeneralSettings;

public class EmailValidator : AbstractValidator<EmailAddressModel>
{
    public EmailValidator()
    {

        RuleFor(x => x.Email)
            .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible);
    }

}
public class EmailAddressModel
{
    public EmailAddressModel(string email)
    {
        Email = email;
    }
    public string Email { get; }
}
