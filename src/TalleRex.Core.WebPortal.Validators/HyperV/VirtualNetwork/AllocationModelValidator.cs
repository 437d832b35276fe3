/*
 * Validates a virtual network allocation by requiring a non-empty network identifier.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualNetwork;

public class AllocationModelValidator : AbstractValidator<VirtualNetworkAllocationModel>
{
    public AllocationModelValidator()
    {
        RuleFor(model => model.NetworkId)
            .NotEmpty();
    }
}
