/*
 * Validates a template edit by including every rule of the base template validator and adding
 * name, addon and template source rules.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class VirtualMachineTemplateEditUiValidator : AbstractValidator<VirtualMachineTemplateEditUi>
    {
        public VirtualMachineTemplateEditUiValidator()
        {
            Include(new VirtualMachineTemplateUiValidator());

            RuleFor(x => x.Name).NotEmpty();
            // A missing addon id passes, and a given one must be positive, so 0 fails and 7
            // passes.
            RuleFor(x => x.HostingAddonId).Must(id => !id.HasValue || id > 0);

            When(x => x.ScvmmTemplaetId == null, () =>
            {
                RuleFor(x => x.FileTemplateName).NotEmpty();
            });
            When(x => x.FileTemplateName == null, () =>
            {
                RuleFor(x => x.ScvmmTemplaetId).NotEmpty();
            });
        }
    }
}
