namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxShortGeneral
{
    public string Alias { get; set; }
    public string DisplayName { get; set; }
    public string FirstName { get; set; }
    public bool HideFromAdressBook { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
}
