namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A user of the tenant's organization offered for linking.
/// </summary>
public class PbxUserPicker
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    public string UserPrincipalName { get; set; } = string.Empty;
}
