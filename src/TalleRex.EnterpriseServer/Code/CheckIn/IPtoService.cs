using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Paid time off requests: creating, listing, approving, declining and cancelling them.
/// </summary>
public interface IPtoService
{
    Task CreatePtoRequest(PtoRequest request);
    Task<PagedData<PtoRequest>> GetPtoRequests(DataQueryOptions queryOptions, int? userId = null);
    Task<ResultObject> ApprovePtoRequests(int[] requestIds);
    Task DeclinePtoRequests(int[] requestIds);
    Task CancelPtoRequests(int[] requestIds, int? userId, string reason);
    Task<bool> HasPtoDateConflict(int userId, DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null);
}
