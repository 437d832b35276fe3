namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;

/// <summary>
/// A user of a remote Active Directory reached through a Windows agent device, and the local
/// account it is mapped to.
/// </summary>
public class RemoteAdUser
{
    public int Id { get; set; }
    public int DeviceId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string MappedAccount { get; set; }
    public int MappedAccountId { get; set; }
    public int IsImported { get; set; }
    public string Info { get; set; }
    public string LocalDN { get; set; }
    public string Email { get; set; }
}
