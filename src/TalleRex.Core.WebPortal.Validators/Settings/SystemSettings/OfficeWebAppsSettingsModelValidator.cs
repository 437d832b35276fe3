/*
 * Requires OfficeOnlineServerAddress to be a non-null string matching the shared URL pattern, but
 * only while EnableWopi is set. When EnableWopi is off, any value passes, including null.
 */
using System;
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

    public class OfficeWebAppsSettingsModelValidator : AbstractValidator<OfficeWebAppsSettingsModel>
    {
        public OfficeWebAppsSettingsModelValidator(IStringLocalizer<SystemSettingsModelValidator> localize)
        {
            if (localize == null)
                throw new ArgumentNullException(nameof(localize));

            // The null test comes first because Regex.IsMatch throws on null input. The message is
            // looked up in the localizer typed to SystemSettingsModelValidator.
            RuleFor(model => model.OfficeOnlineServerAddress)
                .Must(x => x != null && RegexPatterns.UrlRegex().IsMatch(x)).WithMessage(localize["Must be a valid Url"])
                .When(model => model.EnableWopi);
        }
    }
