/*
 * Checks the QR code association form. A user must be chosen when several organizations apply, and
 * an asset must be chosen when the action associates with an existing untagged asset or creates
 * one; both failures use localized messages.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.Extensions.Localization;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Documentation;

public class AssetAssociateQrCodeUiValidator : AbstractValidator<AssetAssociateQrCodeUi>
{
    public AssetAssociateQrCodeUiValidator(IStringLocalizer<AssetAssociateQrCodeUiValidator> localize)
    {
        When(x => x.MultipleOrganizations, () =>
        {
            RuleFor(x => x.SelectedUserId)
                .NotEmpty()
                .WithMessage(localize["SelectUser"]);
        });

        When(x => x.SelectedAction is AssetAssociateQrActions.AssociateWithExistingUntaggedAsset or AssetAssociateQrActions.CreateAsset, () =>
        {
            RuleFor(x => x.SelectedAssetId)
                .NotEmpty()
                .WithMessage(localize["SelectAsset"]);
        });
    }
}
