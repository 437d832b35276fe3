namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;

/// <summary>
/// A user who is a direct member of an Entra ID group.
/// </summary>
public class EntraGroupMember
{
    public string ObjectId { get; set; }
    public string UserPrincipalName { get; set; }
    public string DisplayName { get; set; }
}
