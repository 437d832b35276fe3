namespace TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

/// <summary>
/// An Exchange Online journal rule (Get-/New-/Set-JournalRule): reports of mail to or from Recipient (all mail
/// when null) go to JournalEmailAddress; Scope is Global, Internal or External.
/// </summary>
public class ExchangeOnlineJournalingRule
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public string JournalEmailAddress { get; set; }
    public ExchangeOnlineAccount Recipient { get; set; }
    public string Scope { get; set; }
    public bool Enabled { get; set; }
}
