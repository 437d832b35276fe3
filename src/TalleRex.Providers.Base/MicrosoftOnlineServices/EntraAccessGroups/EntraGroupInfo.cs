namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;

/// <summary>
/// An Entra ID group offered for access control, with the flags that tell what kind of group it is.
/// </summary>
public class EntraGroupInfo
{
    public string ObjectId { get; set; }
    public string DisplayName { get; set; }
    public bool SecurityEnabled { get; set; }
    public bool MailEnabled { get; set; }
    public bool IsDynamicMembership { get; set; }
    public bool IsOnPremisesSynced { get; set; }
    public bool IsRoleAssignable { get; set; }
}
