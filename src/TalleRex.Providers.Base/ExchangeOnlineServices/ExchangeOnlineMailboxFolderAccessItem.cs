namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One user's permission on a mailbox folder (calendar, contacts): User is the display name, UserId the user's id (tried when the name is not matched),
/// AccessRights the Exchange role name (e.g. "Reviewer", "Editor"), MailboxIdentity the
/// mailbox the folder belongs to when several are read at once.
/// </summary>
public class ExchangeOnlineMailboxFolderAccessItem
{
    public string User { get; set; }
    public string UserId { get; set; }
    public string AccessRights { get; set; }
    public string MailboxIdentity { get; set; }
}
