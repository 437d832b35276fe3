/*
 * Validates a virtual machine template. CPU cores, RAM, disk size and generation must be
 * non-empty. Each optional setting is checked only when its allow-user-control flag is set, and it
 * must then be present and non-negative. The four dynamic-memory settings are checked only while
 * dynamic memory is enabled.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

namespace TalleRex.Core.WebPortal.Validators.HyperV.VirtualMachines
{
    public class VirtualMachineTemplateUiValidator : AbstractValidator<VirtualMachineTemplateUi>
    {
        /// <summary>
        /// These are inclusive upper bounds for buffer and priority, so 100 passes and 101 fails.
        /// </summary>
        private const int DynamicMemoryBufferMaxValue   = 100;
        private const int DynamicMemoryPriorityMaxValue = 100;

        public VirtualMachineTemplateUiValidator()
        {
            RuleFor(x => x.CpuCores)
                .NotEmpty();
            RuleFor(x => x.RamSize)
                .NotEmpty();
            RuleFor(x => x.HddSize)
                .NotEmpty();
            RuleFor(x => x.Generation)
                .NotEmpty();
            // If user control is off, the value is not checked at all, so a missing or negative
            // minimum then passes.
            When(x => x.HddIoPsMinAllowUserControl, () =>
            {
                RuleFor(x => x.HddIoPsMinValue)
                    .NotNull()
                    .GreaterThanOrEqualTo(0);
            });
            When(x => x.HddIoPsMaxAllowUserControl, () =>
            {
                RuleFor(x => x.HddIoPsMaxValue)
                    .NotNull()
                    .GreaterThanOrEqualTo(0);
            });
            // Each inner condition is evaluated only after this outer one has passed.
            When(x => x != null && x.DynamicMemoryEnabledValue, () =>
            {
                When(x => x.DynamicMemoryMinimumAllowUserControl, () =>
                {
                    RuleFor(x => x.DynamicMemoryMinimumValue)
                        .NotNull()
                        .GreaterThanOrEqualTo(0);
                });
                When(x => x.DynamicMemoryMaximumAllowUserControl, () =>
                {
                    RuleFor(x => x.DynamicMemoryMaximumValue)
                        .NotNull()
                        .GreaterThanOrEqualTo(0);
                });
                When(x => x.DynamicMemoryBufferAllowUserControl, () =>
                {
                    RuleFor(x => x.DynamicMemoryBufferValue)
                        .NotNull()
                        .InclusiveBetween(0, DynamicMemoryBufferMaxValue);
                });
                When(x => x.DynamicMemoryPriorityAllowUserControl, () =>
                {
                    RuleFor(x => x.DynamicMemoryPriorityValue)
                        .NotNull()
                        .InclusiveBetween(0, DynamicMemoryPriorityMaxValue);
                });
            });
            
            // Snapshots follow the same rule as the disk IOPS settings.
            When(x => x.SnapshotsAllowUserControl, () =>
            {
                RuleFor(x => x.SnapshotsValue)
                    .NotNull()
                    .GreaterThanOrEqualTo(0);
            });
        }
    }
}
