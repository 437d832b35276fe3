/*
 * Accept all senders (0, the default) or only the selected ones (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

public enum AcceptMessagesType
{
    All = 0,
    OnlySelected = 1
}
