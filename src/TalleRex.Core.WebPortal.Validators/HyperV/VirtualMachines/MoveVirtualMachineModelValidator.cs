/*
 * Requires a destination service id for moving a virtual machine; it is the only rule.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class MoveVirtualMachineModelValidator : AbstractValidator<MoveVirtualMachineModel>
    {
        public MoveVirtualMachineModelValidator()
        {
            RuleFor(x => x.DestinationServiceId).NotEmpty();
        }
    }
}
