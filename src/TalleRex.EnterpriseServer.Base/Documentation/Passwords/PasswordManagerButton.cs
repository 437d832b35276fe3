namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// Whether the password manager button is shown, and the partner organization user it opens for.
/// </summary>
public class PasswordManagerButton
{
    public bool Enabled { get; set; }
    public int? PartnerOrgUserId { get; set; }
}
