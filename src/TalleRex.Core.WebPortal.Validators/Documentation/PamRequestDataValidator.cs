/*
 * Requires a reason for elevation and at least one selected privilege. Any id in any of the three
 * identity lists satisfies the privilege check, and a null list counts as empty.
 */
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using Microsoft.Extensions.Localization;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Documentation;

public class PamRequestDataValidator : AbstractValidator<CreatePamRequestData>
{
    public PamRequestDataValidator(IStringLocalizer<PamRequestDataValidator> localize)
    {
        RuleFor(data => data.PrivilegeIdentities)
            .Must(data =>
                data.ShadowGroupsIds?.Any() == true ||
                data.PimEntraRoleIds?.Any() == true ||
                data.PimEntraGroupIds?.Any() == true)
            .WithMessage(localize["ShouldBeSelected"]);

        RuleFor(data => data.ReasonForElevation)
            .NotEmpty();
    }
}
