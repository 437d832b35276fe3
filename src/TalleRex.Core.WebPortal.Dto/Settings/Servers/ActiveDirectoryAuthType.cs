namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

/// <summary>
/// How the server binds to Active Directory, saved by name in ServerInfoEntryUi.AdAuthenticationType: the two
/// choices that the server edit page's help text explains (None, Secure).
/// </summary>
public enum ActiveDirectoryAuthType
{
    None,
    Secure,
}
