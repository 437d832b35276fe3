/*
 * Adds a distribution group's general settings to the LocRequired DisplayName inherited from
 * EODistributionGroupSettings.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODistributionGroupGeneralSettings : EODistributionGroupSettings
    {
        public string Name { get; set; }
        public bool HiddenFromAddressBook { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Managers appear twice, once as identity strings here and once as EOAccount entries in
        /// ManagedBy.
        /// </summary>
        public List<string> ManagedByIdentity { get; set; }
        public EOAccount[] ManagedBy { get; set; }
        public List<EOAccount> Members { get; set; }
        public string EmailAddress { get; set; }
    }
}
