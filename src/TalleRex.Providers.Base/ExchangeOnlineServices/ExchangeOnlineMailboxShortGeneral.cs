namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The general settings of an Exchange Online mailbox that can be set when it is created or
/// changed: its alias and display name (Set-Mailbox), the user's names (Set-User), and whether it
/// is hidden from the address lists.
/// </summary>
public class ExchangeOnlineMailboxShortGeneral
{
    public string Alias { get; set; }
    public string DisplayName { get; set; }
    public string FirstName { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
    public bool HideFromAdressBook { get; set; }
}
