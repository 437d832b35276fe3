/*
 * Requires an export path only when the delete request asks to export the virtual machine;
 * otherwise nothing is checked.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class DeleteVirtualMachineModelValidator : AbstractValidator<DeleteVirtualMachineModel>
    {
        public DeleteVirtualMachineModelValidator()
        {
            When(x => x.IsExportVps, () =>
            {
                RuleFor(x => x.ExportPath).NotEmpty();
            });
        }
    }
}
