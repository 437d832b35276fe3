namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Azure constants: the MFA methods that an organization's security settings may enforce (the strong authentication
/// type list of the security settings page; the page keeps the ids of those chosen), named as Microsoft Graph's
/// user registration details name the methods a user has registered.
/// </summary>
public static class AzureConstants
{
    public static readonly SecurityComplianceMfaMethodType[] SecurityComplianceMfaMethodTypes =
    {
        new() { Id = 1, Name = "microsoftAuthenticatorPush" },
        new() { Id = 2, Name = "softwareOneTimePasscode" },
        new() { Id = 3, Name = "hardwareOneTimePasscode" },
        new() { Id = 4, Name = "mobilePhone" },
        new() { Id = 5, Name = "email" },
        new() { Id = 6, Name = "fido2" },
        new() { Id = 7, Name = "windowsHelloForBusiness" },
        new() { Id = 8, Name = "microsoftAuthenticatorPasswordless" },
    };
}
