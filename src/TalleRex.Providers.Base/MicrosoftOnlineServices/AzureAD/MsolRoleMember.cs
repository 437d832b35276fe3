namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A member of an Entra ID directory role; RoleMemberType names the kind of object ("User").
/// </summary>
public class MsolRoleMember
{
    public string ObjectId { get; set; }
    public string RoleMemberType { get; set; }
    public string DisplayName { get; set; }
    public string EmailAddress { get; set; }
}
