/*
 * Sets FluentValidation's process-wide options and registers this assembly's validators with the
 * container. The message source and display-name lookup apply to every validator, not only these.
 * Types deriving directly from AbstractValidator<T> are added scoped as themselves and as
 * IValidator<T>, and IValidationService implementations are added scoped as themselves.
 */
using System;
using System.Reflection;
using System.Resources;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Resources;
using TalleRex.Core.WebDavPortal.Validators.Localization;
using TalleRex.Core.WebDavPortal.Validators.Shared;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Validators.DependencyInjection;

public static class ValidatorsDiHelper
{
    public static IServiceCollection AddValidators(this IServiceCollection services)
    {
        ValidatorOptions.Global.LanguageManager = new CustomLanguageManager();

        ValidatorOptions.Global.DisplayNameResolver = (type, member, _) =>
        {
            var resourceManager = CreateResourceManager(type);
            var memberName = member?.Name;
            var resolvedName = memberName != null ? resourceManager?.GetString(memberName) : null;
            // Falls back to the member name when the type has no resource table or the table lacks
            // that key; with no member, null is returned.
            return memberName != null && resolvedName is null ? memberName : resolvedName;
        };

        ValidatorOptions.Global.ValidatorSelectors.CompositeValidatorSelectorFactory = selectors =>
            new CompositeValidatorSelector(selectors);
        
        services.AddMemoryCache();
        
        var validators = typeof(ValidatorsDiHelper).Assembly
            .GetTypes()
            .Where(x => x.BaseType is { IsGenericType: true } && x.BaseType.GetGenericTypeDefinition() == typeof(AbstractValidator<>));

        foreach (var validator in validators)
        {
            // Types that also implement IPropertyValidator are registered only as their own type,
            // not as IValidator<T>.
            if (validator.BaseType != null && !typeof(IPropertyValidator).IsAssignableFrom(validator))
                services.AddScoped(typeof(IValidator<>).MakeGenericType(validator.BaseType.GenericTypeArguments[0]), validator);
            
            services.AddScoped(validator);
        }
        
        var svc = typeof(ValidatorsDiHelper).Assembly
            .GetTypes()
            .Where(x => typeof(IValidationService).IsAssignableFrom(x));

        foreach (var validator in svc)
        {
            // The BaseType check skips the IValidationService interface itself, since an
            // interface's BaseType is null.
            if (validator.BaseType != null)
                services.AddScoped(validator);
        }

        return services;
    }

    private static ResourceManager CreateResourceManager(Type type)
    {
        var resourceName = type.FullName + ".resources";
        var assembly = type.Assembly;

        // Returns null when the assembly embeds no resource named after the type, which sends the
        // display-name resolver to its member-name fallback.
        return assembly.GetManifestResourceNames().Contains(resourceName)
            ? new ResourceManager(type.FullName, type.Assembly)
            : null;
    }
}
