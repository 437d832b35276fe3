namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// Permission level granted on a SharePoint site list.
/// </summary>
public enum RoleDefinition
{
    FullControl = 0,
    Design,
    Edit,
    Contribute,
    Read,
    ViewOnly,
    Undefined,
}
