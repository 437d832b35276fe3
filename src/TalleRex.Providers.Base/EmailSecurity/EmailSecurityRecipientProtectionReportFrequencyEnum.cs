namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// How often a recipient protection report is sent.
/// </summary>
public enum EmailSecurityRecipientProtectionReportFrequencyEnum
{
    NotSet,
    None,
    Disabled
}
