/*
 * Base settings that distribution group forms inherit, with DisplayName marked LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODistributionGroupSettings
    {
        [LocRequired]
        public string DisplayName { get; set; }
    }
}
