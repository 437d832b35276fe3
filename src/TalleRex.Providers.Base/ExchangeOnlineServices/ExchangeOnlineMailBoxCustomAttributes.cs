namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The custom attributes of a mailbox, CustomAttribute1 first (Exchange has 15).
/// </summary>
public class ExchangeOnlineMailBoxCustomAttributes
{
    public List<string> CustomAttributes { get; set; } = new List<string>();
}
