namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: a user profile loaded on a device, and whether it belongs to the organization.
/// </summary>
public class DeviceLoadedUserInfo
{
    public string Email { get; set; }
    public string UserName { get; set; }
    public bool IsAzureAd { get; set; }
    public bool IsOrgUser { get; set; }
    public bool IsDeletedOrgUser { get; set; }
    public int? AccountId { get; set; }
}
