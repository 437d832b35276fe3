using System.Collections.Generic;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public class ExchangeOnlineDistributionGroupGeneralSettings
{
    public string DisplayName { get; set; }
    public string EmailAddress { get; set; }
    public bool HiddenFromAddressBook { get; set; }
    public List<ExchangeOnlineAccount> ManagedBy { get; set; }
    public List<string> ManagedByIdentity { get; set; }
    public List<ExchangeOnlineAccount> Members { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }
}
