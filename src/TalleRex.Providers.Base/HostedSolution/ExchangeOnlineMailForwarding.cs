using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Mail of a deleted Exchange Online user forwarded to another recipient.
/// </summary>
public class ExchangeOnlineMailForwarding
{
    public ExchangeOnlineRecipientType RecipientType { get; set; } = ExchangeOnlineRecipientType.Undefined;
    public string NewUserPrimaryEmailAddress { get; set; }
    public string OldUserEmailAddress { get; set; }
}
