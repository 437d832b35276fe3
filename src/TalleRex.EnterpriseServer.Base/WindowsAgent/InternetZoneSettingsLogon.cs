namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: internet zone settings logon.
/// </summary>
public enum InternetZoneSettingsLogon
{
    Default,
    AutomaticLogonWithCurrentUsernameAndPassword,
    PromtForUserNameAndPassword,
    AutomaticLogonOnlyInIntranetZone,
    AnonymousLogon,
}
