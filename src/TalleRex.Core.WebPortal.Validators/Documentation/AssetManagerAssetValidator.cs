/*
 * Validates an asset. It needs at least one property and a disposition status, each property goes
 * through the property validator, and new or replacing assets must carry documents when their type
 * requires uploads.
 */
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.Extensions.Localization;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Documentation;

public class AssetManagerAssetValidator : AbstractValidator<AssetManagerAssetUi>
{
    public AssetManagerAssetValidator(IStringLocalizer<AssetManagerAssetValidator> localize,
        AssetManagerAssetPropertyValidator assetManagerAssetPropertyValidator, IAssetManagerAssetTypesController typesProxy)
    {
        RuleFor(x => x.Properties)
            .NotEmpty()
            .WithMessage(localize["TypeWithProperty"]);

        RuleFor(x => x.DispositionStatus)
            .NotEmpty();

        RuleFor(x => x.DocumentsCount)
            .MustAsync(async (asset, documentsCount, _) => 
            {
                // Only new assets (Id 0) or replacements that have an asset type are checked. For
                // example, Id 0 with a type requiring documentation upload and DocumentsCount 0
                // fails. Existing assets, untyped assets and types that aren't found pass.
                if (asset.Id == 0 || asset.ReplaceId.HasValue)
                {
                    if (asset.AssetTypeId.HasValue)
                    {
                        var assetType = await typesProxy.GetAssetType(asset.AssetTypeId.Value);
                        if (assetType != null && assetType.RequireDocumentationUpload)
                        {
                            return documentsCount > 0;
                        }
                    }
                }
                return true;
            })
            .WithMessage(localize["DocumentRequiredError"]);
            
        RuleForEach(x => x.Properties)
            .SetValidator(assetManagerAssetPropertyValidator);
    }
}
