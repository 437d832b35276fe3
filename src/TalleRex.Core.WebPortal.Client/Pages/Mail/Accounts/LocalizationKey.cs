namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts;

/// <summary>
/// The keys of the mail accounts list's confirmation and toast texts for its bulk actions
/// (Index.DescribeAction), named through nameof so that a key is never misspelt.
/// </summary>
internal enum LocalizationKey
{
    ConfirmDisable,
    MailAccountsDisabled,
    ConfirmEnable,
    MailAccountsEnabled,
    ConfirmEnableEmailSecurity,
    MailAccountsSecurityEnabled,
    ConfirmDisableEmailSecurity,
    MailAccountsSecurityDisabled
}
