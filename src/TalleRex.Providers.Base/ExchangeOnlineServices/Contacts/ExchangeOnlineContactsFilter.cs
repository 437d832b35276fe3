namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

/// <summary>
/// Which recipients the contact list takes: all of them, all but the journaling mailboxes
/// (addresses starting with "journaling"), or only those.
/// </summary>
public enum ExchangeOnlineContactsFilter
{
    All = 0,
    WithoutJournalBoxes = 1,
    OnlyJournalBoxes = 2
}
