/*
 * Four account actions numbered 0 to 3, with Disable as the default value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Accounts;

public enum MailAccountAction
{
	Disable = 0,
	Enable = 1,
	EnableEmailSecurity = 2,
	DisableEmailSecurity = 3
}
