/*
 * Requires the blob storage connection string for AI reporting only when reporting is enabled, the
 * settings are not platform-sourced and no existing connection string is being kept.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Documentation;

public class AiReportingPolicyUiValidator : AbstractValidator<AiReportingPolicyUi> {
    public AiReportingPolicyUiValidator() {
        RuleFor(x => x.BlobStorageConnectionString)
            .NotEmpty()
            .When(x => x.AiReportingEnabled && x.Source != SettingsSource.platform && !x.UseExistingBlobStorageConnectionString)
            .WithMessage("Blob Storage Connection String is required when AI Reporting is enabled");
    }
}
