using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.PasswordPolicy;

namespace TalleRex.Tests.WebPortalValidators;

/// <summary>
/// The organization's password settings page: a minimum that the provider-wide policy leaves empty (a new install's) is
/// no rule; one that it sets is.
/// </summary>
public class OrganizationPasswordSettingsValidatorTests
{
    [Fact]
    public void Only_the_minimums_that_the_wider_policy_sets_are_compared()
    {
        var validator = new OrganizationPasswordSettingsUiValidator(new StringLocalizer<OrganizationPasswordSettingsUiValidator>(
            new ResourceManagerStringLocalizerFactory(Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance)));
        var settings = new OrganizationPasswordSettingsUi
        {
            MinimumLength = 8, MaximumLength = 64, PasswordComplexityEnabled = true, UppercaseLettersCount = 1,
            GlobalPolicy = new PasswordPolicyExtendedUi { PasswordComplexityEnabled = true, MinUpperCase = 2 },
        };

        Assert.Equal(["UppercaseLettersCount"], validator.Validate(settings).Errors.Select(e => e.PropertyName));
    }
}
