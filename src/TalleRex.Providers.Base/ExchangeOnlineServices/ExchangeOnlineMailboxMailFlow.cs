namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxMailFlow : ExchangeOnlineMailFlow
{
}
