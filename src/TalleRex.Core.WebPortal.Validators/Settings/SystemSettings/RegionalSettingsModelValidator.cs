/*
 * Requires the country, language and culture of regional settings to be non-empty. It has no
 * dependencies, so the system settings validator constructs it directly.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

public class RegionalSettingsModelValidator : AbstractValidator<RegionalSettingsModel>
{
    public RegionalSettingsModelValidator()
    {
        RuleFor(model => model.Country).NotEmpty();
        RuleFor(model => model.Language).NotEmpty();
        RuleFor(model => model.Culture).NotEmpty();
    }
}
