using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.Locations;

public class OrganizationLocationValidator : AbstractValidator<OrganizationLocationUi>
{
    public OrganizationLocationValidator()
    {

        // An empty link is allowed; null or empty skips both length and pattern checks.
        When(model => !string.IsNullOrEmpty(model.WebsiteUrl), () =>
        {
            // The scheme and the port are optional, so a bare domain matches as well as an http or https link.
            RuleFor(model => model.WebsiteUrl)
                .MaximumLength(256)
                .Matches(@"^(?:https?:\/\/){0,1}([\w-]+\.)+[\w-]+(?::\d+)?([\w- ./?%&=])*$");
        });
    }
}
