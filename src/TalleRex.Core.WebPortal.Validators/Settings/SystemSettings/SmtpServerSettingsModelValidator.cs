/*
 * Accepts an SMTP server value that is null, a fully qualified domain name or an IP address,
 * checked with the shared regex patterns.
 */
using Microsoft.Extensions.Localization;
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

public class SmtpServerSettingsModelValidator : AbstractValidator<SmtpServerSettingsModel>
{
    /// <summary>
    /// The localizer is typed to SystemSettingsModelValidator, so the message comes from that
    /// validator's resources.
    /// </summary>
    public SmtpServerSettingsModelValidator(IStringLocalizer<SystemSettingsModelValidator> localize)
    {
        ArgumentNullException.ThrowIfNull(localize);

        // Only null is exempt; an empty string still has to match one of the two patterns.
        RuleFor(model => model.SmtpServer).Must(x => x is null ||
                                                     RegexPatterns.FullQualifiedDomainNameRegex().IsMatch(x) || RegexPatterns.IpAddressRegex().IsMatch(x))
            .WithMessage(localize["Must be a valid Hostname or IP address"]);
    }
}
