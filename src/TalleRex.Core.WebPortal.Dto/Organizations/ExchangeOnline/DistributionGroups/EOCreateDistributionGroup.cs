/*
 * Holds the input for creating a distribution group. The name, email and managers are each marked
 * LocRequired.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EOCreateDistributionGroup
    {
        [LocRequired]
        public string Name { get; set; }
        [LocRequired]
        public string Email { get; set; }
        /// <summary>
        /// Managers are given here as plain strings, not as EOAccount entries.
        /// </summary>
        [LocRequired]
        public List<string> ManagedBy { get; set; }
    }
}
