/*
 * Carries a password and its confirmation, and nothing here checks that they match.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;

public class PasswordSettingsUi
{
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
}
