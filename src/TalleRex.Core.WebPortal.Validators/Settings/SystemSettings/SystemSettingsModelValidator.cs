/*
 * Validates the whole system settings model by handing each settings section to its own child
 * validator and checking two URL fields directly. All child validators are built in the
 * constructor. The proxy validator gets its own localizer; the SMTP, WebDav and Office Web Apps
 * validators share this class's localizer. FluentValidation skips a child validator when its
 * property is null.
 */
using Microsoft.Extensions.Localization;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

public class SystemSettingsModelValidator : AbstractValidator<SystemSettingsModel>
{
    public SystemSettingsModelValidator(
        IStringLocalizer<SystemSettingsModelValidator> localize,
        IStringLocalizer<ProxySettingsModelValidator> proxySettingsLocalize)
    {
        ArgumentNullException.ThrowIfNull(localize);
        RuleFor(model => model.ProxySettings).SetValidator(new ProxySettingsModelValidator(proxySettingsLocalize));

        RuleFor(model => model.RegionalSettings).SetValidator(new RegionalSettingsModelValidator());

        RuleFor(model => model.SmtpServerSettings).SetValidator(new SmtpServerSettingsModelValidator(localize));

        RuleFor(model => model.WebDavPortalSettings).SetValidator(new WebDavPortalSettingModelValidator(localize));

        RuleFor(model => model.OfficeWebAppsSettings).SetValidator(new OfficeWebAppsSettingsModelValidator(localize));

        // Null or empty is allowed here; any other value must match the shared URL pattern.
        // PortalUrl below follows the same rule.
        RuleFor(model => model.AccountPasswordResetLink).Must(x => string.IsNullOrEmpty(x) || RegexPatterns.UrlRegex().IsMatch(x))
                                                        .WithMessage(localize["Must be a valid Url"]);

        RuleFor(model => model.PortalUrl).Must(x => string.IsNullOrEmpty(x) || RegexPatterns.UrlRegex().IsMatch(x))
                                         .WithMessage(localize["Must be a valid Url"]);
    }
}
