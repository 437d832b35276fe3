namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// What a permission holder of a SharePoint list is: a user or a group.
/// </summary>
public enum MemberType
{
    User = 0,
    SecurityGroup = 1,
    Microsoft365Group = 2
}
