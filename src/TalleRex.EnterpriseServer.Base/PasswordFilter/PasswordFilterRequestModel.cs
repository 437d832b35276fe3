namespace TalleRex.EnterpriseServer.Base.PasswordFilter;

/// <summary>
/// A password that the domain's password filter asks to check.
/// </summary>
public class PasswordFilterRequestModel
{
    public string Key { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
}
