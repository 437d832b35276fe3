/*
 * Checks a website pointer's host name and that a domain was chosen.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Validators.Web
{
    /// <summary>
    /// DTO validator for adding a website pointer
    /// </summary>
    public class AddWebsitePointerValidator : AbstractValidator<WebsitePointerAddSettingsUi>
    {
        public AddWebsitePointerValidator()
        {
            // Accepts an empty value or letters and digits only: "www2" passes, while "my-site"
            // and "a.b" fail.
            RuleFor(pointer => pointer.HostName).Matches(@"(^$)|(^([0-9a-zA-Z])*[0-9a-zA-Z]+$)").WithMessage("Enter valid host name");
            RuleFor(website => website.DomainId).GreaterThan(0).WithMessage("Domain is not selected");
        }
    }
}
