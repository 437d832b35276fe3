/*
 * Lists three values naming how to handle requests beyond a concurrency limit.
 */
namespace TalleRex.Core.WebDavPortal.Server.Common
{
    public enum MaxConcurrentRequestsLimitExceededPolicy
    {
        Drop,
        FifoQueueDropTail,
        FifoQueueDropHead
    }
}
