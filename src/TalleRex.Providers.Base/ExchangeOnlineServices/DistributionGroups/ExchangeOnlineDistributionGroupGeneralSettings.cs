using System.Collections.Generic;
using TalleRex.Providers.Base.Common.Attributes;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public class ExchangeOnlineDistributionGroupGeneralSettings
{
    public string DisplayName { get; set; }
    [PsObjectProperty("PrimarySmtpAddress")]
    public string EmailAddress { get; set; }
    [PsObjectProperty("HiddenFromAddressListsEnabled")]
    public bool HiddenFromAddressBook { get; set; }
    public List<ExchangeOnlineAccount> ManagedBy { get; set; }
    [PsObjectProperty("ManagedBy")]
    public List<string> ManagedByIdentity { get; set; }
    public List<ExchangeOnlineAccount> Members { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }
}
