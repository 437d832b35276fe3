using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Validators.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure;

namespace TalleRex.Tests.WebPortalLibraries;

public class AzureCspPolicyValidatorTests
{
    private static IStringLocalizer<T> Localizer<T>() =>
        new StringLocalizer<T>(new ResourceManagerStringLocalizerFactory(
            Options.Create(new LocalizationOptions()), NullLoggerFactory.Instance));

    private static readonly AzureCspPolicyUiValidator Validator = new(
        Localizer<AzureCspPolicyUiValidator>(), Localizer<TenantProfileUiValidator>(), Localizer<TenantAddressUiValidator>());

    [Fact]
    public void AipFields_AreRequiredOnlyWhenAipIsEnabled()
    {
        Assert.True(Validator.Validate(new AzureCspPolicyUi()).IsValid);

        var result = Validator.Validate(new AzureCspPolicyUi { AipEnabled = true });
        Assert.Equal(
            new[] { "AipAccountName", "AipAppClientId", "AipAppClientSecret", "AipLabelId", "AipTenantId" },
            result.Errors.Select(e => e.PropertyName).Order());
    }

    [Fact]
    public void AipSecretAndLabel_MayStayBlankWhenKeptOrWhileTheTokenUpdates()
    {
        var policy = new AzureCspPolicyUi
        {
            AipEnabled = true, AipAccountName = "aip", AipAppClientId = "client", AipTenantId = "tenant",
            UseExistingAipAppSecret = true, AipRefreshTokenUpdating = true,
        };
        Assert.True(Validator.Validate(policy).IsValid);

        policy.UseExistingAipAppSecret = false;
        policy.Source = SettingsSource.platform;
        Assert.True(Validator.Validate(policy).IsValid);

        policy.Source = SettingsSource.None;
        Assert.Equal("AipAppClientSecret", Assert.Single(Validator.Validate(policy).Errors).PropertyName);
    }
}
