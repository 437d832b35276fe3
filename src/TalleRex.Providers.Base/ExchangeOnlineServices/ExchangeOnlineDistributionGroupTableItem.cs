namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineDistributionGroupTableItem
{
}
