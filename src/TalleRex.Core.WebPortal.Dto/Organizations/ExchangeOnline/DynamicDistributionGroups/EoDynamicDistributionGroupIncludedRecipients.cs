/*
 * Include all recipients (0, the default) or only the following ones (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

public enum EoDynamicDistributionGroupIncludedRecipients
{
    All = 0,
    Following = 1
}
