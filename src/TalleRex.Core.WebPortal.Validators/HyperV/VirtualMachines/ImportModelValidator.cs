/*
 * Checks a virtual machine import request: the service and machine ids are always required, and
 * other fields become required only when a related option is set.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class ImportModelValidator : AbstractValidator<VirtualMachineImportModel>
    {
        public ImportModelValidator()
        {
            RuleFor(x => x.ServiceId).NotEmpty();
            RuleFor(x => x.VirtualMachineId).NotEmpty();

            When(x => x.IsEnableRemoteDesktop, () =>
            {
                RuleFor(x => x.AdminPassword).NotEmpty();
            });

            // A non-empty MAC address for an adapter makes its addresses required; a null or empty
            // MAC skips the check.
            When(x => !string.IsNullOrEmpty(x.ExternalNicMacAddress), () =>
            {
                RuleFor(x => x.ExternalAddresses).NotEmpty();
            });

            When(x => !string.IsNullOrEmpty(x.ManagementNicMacAddress), () =>
            {
                RuleFor(x => x.ManagementAddress).NotEmpty();
            });
        }
    }
}
