/*
 * Validates proxy settings. Address may be null or empty, but otherwise it must match the shared
 * URL pattern. UserName is required when authentication is on. Password is required only when
 * authentication and proxy are both on and the existing password is not being kept.
 */
using System;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

    public class ProxySettingsModelValidator : AbstractValidator<ProxySettingsModel>
    {
        public ProxySettingsModelValidator(IStringLocalizer<ProxySettingsModelValidator> localize)
        {
            if (localize == null)
                throw new ArgumentNullException(nameof(localize));

            // IsNullOrEmpty short-circuits so IsMatch never receives null. A whitespace-only
            // address still goes to the pattern.
            RuleFor(model => model.Address)
                .Must(x => string.IsNullOrEmpty(x) || RegexPatterns.UrlRegex().IsMatch(x)).WithMessage(localize["Address must be a valid URI"]);

            RuleFor(model => model.UserName)
                .NotEmpty().When(model => model.UseAuthentication);

            // Unlike UserName, this rule also depends on UseProxy and UseExistingPassword.
            RuleFor(model => model.Password)
                .NotEmpty().When(model => model.UseAuthentication && model.UseProxy && !model.UseExistingPassword);
        }
    }
