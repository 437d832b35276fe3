namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: a user profile loaded on a device, and the organization account it belongs to.
/// </summary>
public class LoadedUser
{
    public string Email { get; set; }
    public string UserName { get; set; }
    public bool IsAzureAd { get; set; }
    public bool IsOrgUser { get; set; }
    public bool IsDeletedOrgUser { get; set; }
    public int? AccountId { get; set; }
}
