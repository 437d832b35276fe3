namespace TalleRex.EnterpriseServer.Base.PasswordFilter;

/// <summary>
/// A password change that the domain's password filter reports.
/// </summary>
public class PasswordChangeNotifyRequestModel
{
    public string Key { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
}
