/*
 * Checks a host name change with the same principal name validator and limit of 15 that the
 * creation validator uses for HostName.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class UpdateHostNameModelValidator : AbstractValidator<UpdateHostNameModel>
    {
        public UpdateHostNameModelValidator(IStringLocalizer<PrincipalNameValidator> principalNameLoc)
        {
            RuleFor(x => x.HostName).SetValidator(new PrincipalNameValidator(principalNameLoc, 15));
        }
    }
}
