/*
 * Holds one row of a distribution group list: its name, display name, alias and email address.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups
{
    public class EODistributionGroupRow
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Alias { get; set; }
        public string EmailAddress { get; set; }
    }
}
