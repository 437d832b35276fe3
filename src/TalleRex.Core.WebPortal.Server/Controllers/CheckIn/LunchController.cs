/*
 * Provides authorized POST endpoints that forward lunch reservation reads, additions and deletions
 * for an optional account id to the check-in proxy, mapping results into UI models. Dates arrive
 * as DateTimeOffset. The read and delete calls convert them to the server's local time, while both
 * add calls pass the offset value through unchanged.
 */
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.EnterpriseServer.Base.CheckIn;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.CheckIn
{
    [Authorize]
    [ApiController]
    [Route("api/CheckIn/[controller]/[action]")]
    public class LunchController : ControllerBaseExt, ILunchController

    {
        public LunchController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<LunchReserveUi> GetLunchReserveByDate(int? accountId, DateTimeOffset date)
        {
            // LocalDateTime converts the instant to the server's zone before the lookup, and only
            // the first returned reserve is mapped.
            var result = await Proxies.CheckIn.GetLunchReservesAsync(accountId, date.LocalDateTime);
            return result.FirstOrDefault().ToLunchReserveUi();
        }

        [HttpPost]
        public async Task<List<LunchReserveUi>> GetAvailableLunchReserves(int? accountId, DateTimeOffset day)
        {
            var result = await Proxies.CheckIn.GetAvailableLunchReservesAsync(accountId, day.LocalDateTime);
            // The ?? fallback makes the response an empty list whenever the mapping extension
            // returns null.
            return result.ToList(x => x.ToLunchReserveUi()) ?? new List<LunchReserveUi>();
        }

        [HttpPost]
        public async Task<LunchReserveUi> AddLunchReserve(int? accountId, DateTimeOffset lunchStart)
        {
            // Unlike the read and delete calls, the DateTimeOffset is passed as received, offset
            // included.
            var result = await Proxies.CheckIn.AddLunchReserveAsync(accountId, lunchStart);
            return result.ToLunchReserveUi();
        }

        [HttpPost]
        public async Task<LunchReserveUi> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd)
        {
            var result = await Proxies.CheckIn.AddLunchReserveForcedAsync(accountId, lunchStart, forceAdd);
            return result.ToLunchReserveUi();
        }

        [HttpPost]
        public async Task DeleteLunchReserves(int? accountId, DateTimeOffset day)
        {
            await Proxies.CheckIn.DeleteLunchReservesAsync(accountId, day.LocalDateTime);
        }

        [HttpPost]
        public async Task<TimeEntryPointUi> GetLunchByDate(int? accountId, DateTimeOffset date)
        {
            // ToLocalTime().Date keeps only the server-local calendar day. For example, 23:30 at
            // offset +00:00 on a server at +02:00 becomes 01:30 and selects the following day. The
            // third argument is passed as null.
            var result = await Proxies.CheckIn.GetLunchAsync(accountId, date.ToLocalTime().Date, null);
            return result.ToTimeEntryPointUi();
        }
    }
}
