/*
 * Validates one asset property value against its type definition, which comes from the asset types
 * controller and is cached per property id for one minute. The first check fails an empty value on
 * a required property. The second, applied only to email-typed values, fails non-empty values that
 * don't match the email pattern. Both checks attach the defined property's name to the failure.
 */
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Validators.Attributes;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Documentation;

public class AssetManagerAssetPropertyValidator : AbstractValidator<AssetManagerAssetPropertyUi>
{
    public AssetManagerAssetPropertyValidator(IAssetManagerAssetTypesController typesProxy, IMemoryCache cache,
        IStringLocalizer<AssetManagerAssetPropertyValidator> loc)
    {
        RuleFor(x => x.Value)
            .Cascade(CascadeMode.Stop)
            .CustomAsync(async (value, context, _) =>
            {
                var property = await AssetManagerAssetTypePropertyUi(typesProxy, cache, context);

                if (property != null && property.IsRequired && string.IsNullOrEmpty(value))
                {
                    context.MessageFormatter.AppendPropertyName(property.Name);
                    context.AddFailure(loc["MustNotBeEmpty"]);
                }
            })
            .CustomAsync(async (value, context, _) =>
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                
                var property = await AssetManagerAssetTypePropertyUi(typesProxy, cache, context);

                if (!RegexPatterns.EmailRegex().IsMatch(value))
                {
                    if (property != null)
                    {
                        context.MessageFormatter.AppendPropertyName(property.Name);
                    }
                    context.AddFailure(loc["IsNotInTheCorrectFormat"]);
                }
            })
            .When(x => x.ValueType == AssetManagerDataTypeUi.Email, ApplyConditionTo.CurrentValidator);
    }

    private static async Task<AssetManagerAssetTypePropertyUi?> AssetManagerAssetTypePropertyUi(
        IAssetManagerAssetTypesController typesProxy, IMemoryCache cache,
        ValidationContext<AssetManagerAssetPropertyUi> context)
    {
        // Both checks call this for the same property id. Within the one-minute absolute expiry,
        // the second call and later validations of that id reuse the cached definition instead of
        // calling the controller again.
        return await cache.GetOrCreateAsync(
            $"AssetManagerAssetPropertyValidator_{context.InstanceToValidate.PropertyId}",
            async entry =>
            {
                entry.SetAbsoluteExpiration(TimeSpan.FromMinutes(1));

                return await typesProxy
                    .GetAssetTypeProperty(context.InstanceToValidate.PropertyId);
            });
    }
}
