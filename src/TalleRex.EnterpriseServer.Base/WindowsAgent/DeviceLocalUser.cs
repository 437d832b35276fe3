namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device local user.
/// </summary>
public class DeviceLocalUser
{
    public bool IsOnline { get; set; }
    public bool LocalAccount { get; set; }
    public string Status { get; set; }
    public DateTime LastUpdate { get; set; }
    public DateTime? LastPasswordSet { get; set; }
    public DateTime? LastLogin { get; set; }
    public bool Lockout { get; set; }
    public bool Disabled { get; set; }
    public bool PasswordExpires { get; set; }
    public bool PasswordExpired { get; set; }
    public bool PasswordChangeable { get; set; }
    public string Description { get; set; }
    public string FullName { get; set; }
    public string Domain { get; set; }
    public string SID { get; set; }
    public int OrganizationUnitId { get; set; }
    public Guid Id { get; set; }
    public string Caption { get; set; }
    public string Name { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
}
