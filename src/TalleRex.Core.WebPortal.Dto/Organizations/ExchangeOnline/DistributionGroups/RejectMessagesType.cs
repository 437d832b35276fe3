/*
 * Rejection choices: None is 0 and the default, and Sender is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

public enum RejectMessagesType
{
    None = 0,
    Sender = 1
}
