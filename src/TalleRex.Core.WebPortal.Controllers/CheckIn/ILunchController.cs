namespace TalleRex.Core.WebPortal.Controllers.CheckIn
{

    using TalleRex.Core.WebPortal.Dto.CheckIn;

    /// <summary>
    /// Actions of the WebPortal server's LunchController, called by the client through its proxy.
    /// </summary>
    public interface ILunchController
    {
        Task<LunchReserveUi?> GetLunchReserveByDate(int? accountId, DateTimeOffset date);

        Task<List<LunchReserveUi>> GetAvailableLunchReserves(int? accountId, DateTimeOffset day);

        Task<LunchReserveUi?> AddLunchReserve(int? accountId, DateTimeOffset lunchStart);

        Task<LunchReserveUi?> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd);

        Task DeleteLunchReserves(int? accountId, DateTimeOffset day);

        Task<TimeEntryPointUi?> GetLunchByDate(int? accountId, DateTimeOffset date);
    }
}
