namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxGeneral
{
    public string Alias { get; set; }
    public IEnumerable<string> CustomAttributes { get; set; }
    public string DisplayName { get; set; }
    public string FirstName { get; set; }
    public bool HideFromAdressBook { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
}
