/*
 * State for a password manager button: an enabled flag and a nullable PartnerOrgUserId.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class PasswordManagerButtonUi
{
    public bool Enabled { get; set; }
    public int? PartnerOrgUserId  { get; set; }
}
