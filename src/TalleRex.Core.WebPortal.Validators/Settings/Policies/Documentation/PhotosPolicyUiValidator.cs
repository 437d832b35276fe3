/*
 * Requires the photos blob storage connection string only when photos are enabled, the source is
 * not platform and the existing connection string is not being reused, failing with a fixed
 * English message.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Validators.Settings.Policies.Documentation;

public class PhotosPolicyUiValidator : AbstractValidator<PhotosPolicyUi> {
    public PhotosPolicyUiValidator() {
        RuleFor(x => x.BlobStorageConnectionString)
            .NotEmpty()
            .When(x => x.PhotosEnabled && x.Source != SettingsSource.platform && !x.UseExistingBlobStorageConnectionString)
            .WithMessage("Blob Storage Connection String is required if Photos enabled");
    }
}
