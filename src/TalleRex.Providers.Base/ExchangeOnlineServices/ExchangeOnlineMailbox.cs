namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailbox
{
    public string[] EmailAddresses { get; set; }
    public string PrimaryEmailAddress { get; set; }
}
