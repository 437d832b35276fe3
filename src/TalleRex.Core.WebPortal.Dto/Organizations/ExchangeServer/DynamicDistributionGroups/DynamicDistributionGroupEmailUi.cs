/*
 * Holds one email address and a flag for whether it is the primary address.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

public class DynamicDistributionGroupEmailUi
{
    public string Email { get; set; }
    public bool Primary { get; set; }
}
