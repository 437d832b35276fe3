namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device local user to update.
/// </summary>
public class DeviceLocalUserToUpdate
{
    public bool PasswordChangeable { get; set; }
    public bool PasswordExpires { get; set; }
    public Guid Id { get; set; }
    public string FullName { get; set; }
    public string Description { get; set; }
    public bool PasswordExpired { get; set; }
    public bool Disabled { get; set; }
    public DateTime LastUpdate { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
}
