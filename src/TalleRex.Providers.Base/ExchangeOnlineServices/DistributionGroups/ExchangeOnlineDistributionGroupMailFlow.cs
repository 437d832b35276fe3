using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public class ExchangeOnlineDistributionGroupMailFlow : ExchangeOnlineMailFlow
{
}
