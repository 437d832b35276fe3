namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeOnlineStorageSpaceController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeOnlineStorageSpaceController
    {
        Task Recalculate(int itemId);

        Task<long> GetAllocatedDiskSpace(int itemId);

        Task<EOMailboxStorageUsageBreakdownUi?> GetStorageUsageBreakdown(int itemId);
    }
}
