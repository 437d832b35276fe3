/*
 * Transaction states numbered 0 to 2; a default value reads as Success.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public enum TransactionStateUi
{
    Success = 0,
    Pending = 1,
    Failed = 2
}
