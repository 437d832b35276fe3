using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Glm4Tools part of esMicrosoftOnlineServices reaches its services through esMicrosoftOnlineServicesController.
/// </summary>
public class Glm4ToolsTests
{
    private static esMicrosoftOnlineServices New(IOffice365LicensesController? licenses = null, IEntraAuthenticationController? entra = null) =>
        new(null!, null!, null!, licenses!, null!, null!, null!, null!, null!, null!, null!, null!, entra!, null!, null!, null!, null!, null!, null!);

    [Fact]
    public async Task User_licenses_come_from_the_license_service_as_an_array()
    {
        var license = new O365UserLicense();
        var licenses = Recorder<IOffice365LicensesController>.Create(new List<O365UserLicense> { license });

        var result = await New(licenses: licenses).GetUserO365LicensesAsync(3, 7, true, false);

        Assert.Same(license, Assert.Single(result));
        var call = Assert.Single(((Recorder<IOffice365LicensesController>)(object)licenses).Calls);
        Assert.Equal("GetUserO365Licenses", call.Name);
        Assert.Equal(new object[] { 3, 7, true, false }, call.Args);
    }

    [Fact]
    public async Task Last_verification_is_awaited_from_the_entra_authentication_service()
    {
        var info = new UserVerificationInfo { SecondsAgo = 30, Method = UserVerificationMethod.AuthenticatorApp };
        var entra = Recorder<IEntraAuthenticationController>.Create(Task.FromResult(info));

        var result = await New(entra: entra).LastVerificationSecondsAgoAsync(3, 7);

        Assert.Same(info, result);
        Assert.Equal("LastVerificationSecondsAgo", Assert.Single(((Recorder<IEntraAuthenticationController>)(object)entra).Calls).Name);
    }
}
