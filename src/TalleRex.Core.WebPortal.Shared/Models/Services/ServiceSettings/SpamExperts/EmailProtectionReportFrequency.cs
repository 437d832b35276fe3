namespace TalleRex.Core.WebPortal.Shared.Models.Services.ServiceSettings.SpamExperts;

/// <summary>
/// How often the e-mail protection report is sent, which the SpamExperts settings editor stores by number in
/// "Frequency"; the editor names only its default, which a stored 0 (unset) is shown as, so that default is not 0.
/// The number is the provider's frequency (<c>EmailSecurityRecipientProtectionReportFrequencyEnum</c>), a day count.
/// </summary>
public enum EmailProtectionReportFrequency
{
    Weekly = 7
}
