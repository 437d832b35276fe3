using TalleRex.EnterpriseServer.Base.CheckIn;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Lunch breaks and lunch reserves of a user's day. A null accountId means the currently
/// logged-in user.
/// </summary>
public interface ILunchService
{
    Task<TimeEntryPoint> GetLunch(int? accountId, DateTime day, int? excludePointId);
    Task<IEnumerable<LunchReserve>> GetAvailableLunchReserves(int? accountId, DateTime day);
    Task<IEnumerable<LunchReserve>> GetLunchReserves(int? accountId, DateTime day);
    Task<LunchReserve> AddLunchReserve(int? accountId, DateTimeOffset lunchStart);
    Task<LunchReserve> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd);
    Task DeleteLunchReserves(int? accountId, DateTime day);
}
