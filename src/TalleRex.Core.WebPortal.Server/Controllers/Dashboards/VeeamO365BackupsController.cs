/*
 * Exposes Veeam backup data for Microsoft 365 to the web portal as an authorized API controller,
 * with every action reached by HTTP POST under api/Dashboards/VeeamO365Backups/{action}. Each
 * action forwards its arguments to the WindowsAgent proxy inherited from ControllerBaseExt and
 * awaits the result. Reads then pass through WebMapper to become UI DTOs, and the edit-model save
 * maps the UI model back the other way before sending. The controller keeps no state of its own
 * beyond the inherited proxy and user providers.
 */
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards
{
    [Authorize]
    [ApiController]
    [Route("api/Dashboards/[controller]/[action]")]
    public class VeeamO365BackupsController :
        ControllerBaseExt, IVeeamO365BackupsController
    {
        /// <summary>
        /// Both dependencies go straight to the base class, which exposes the proxy set used by
        /// every action through Proxies.
        /// </summary>
        public VeeamO365BackupsController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<VeeamO365JobSessionUi> GetSession(int sessionId)
        {
            var session = await Proxies.WindowsAgent.GetVeeamO365JobSessionAsync(sessionId);
            // The mapper's return type is nullable; the ! operator only suppresses the compiler
            // warning and adds no runtime check.
            return WebMapper.ToVeeamO365JobSessionUi(session)!;
        }

        [HttpPost]
        public async Task<VeeamO365JobUi> GetJob(int jobId)
        {
            var job = await Proxies.WindowsAgent.GetVeeamO365JobAsync(jobId);
            return WebMapper.ToVeeamO365JobUi(job)!;
        }

        [HttpPost]
        public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectRowUi[]> GetReportObjects(
            int? userId,
            DateTime date,
            TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi? result,
            TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportObjectCategoryUi? category)
        {
            // Nullable result and category filters are converted to the server-side enums by name
            // through MapNullableEnum before the call, so an open filter stays null.
            var rows = await Proxies.WindowsAgent.GetVeeamO365ReportObjectsByDateAsync(
                userId, date, WebMapper.MapNullableEnum<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResult>(result), WebMapper.MapNullableEnum<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectCategory>(category));
            // WebMapper.ToArray applies the row mapper to each returned row and yields the UI
            // array in the same order.
            return WebMapper.ToArray(rows, WebMapper.ToVeeamO365ReportObjectRowUi);
        }

        [HttpPost]
        public async Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi>> GetReportObjectSessions(
            int pageIndex,
            int pageSize,
            int reportId)
        {
            // Paging is done by the proxy call: pageIndex and pageSize are passed through
            // unchanged, so this action returns only the rows of one page.
            var page = await Proxies.WindowsAgent.GetVeeamO365ReportObjectSessionsAsync(pageIndex, pageSize, reportId);
            // Total comes from the page result rather than from Data's length, so the client can
            // count pages beyond the rows it received.
            return new TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamO365ReportObjectSessionRowUi>
            {
                Data = WebMapper.ToArray(page.Data, WebMapper.ToVeeamO365ReportObjectSessionRowUi),
                Total = page.Total
            };
        }

        [HttpPost]
        public async Task SetVeeamO365ObjectArchived(int deviceId, string veeamId, bool archived)
        {
            // No result is returned; the archived flag is sent as given for the object identified
            // by the device and Veeam id pair.
            await Proxies.WindowsAgent.SetVeeamO365ObjectArchivedAsync(deviceId, veeamId, archived);
        }

        [HttpPost]
        public async Task<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi> GetVeeamO365ObjectEditModel(int deviceId, string veeamId)
        {
            var edit = await Proxies.WindowsAgent.GetVeeamO365ObjectEditModelAsync(deviceId, veeamId);
            return WebMapper.ToVeeamO365ObjectEditModelUi(edit);
        }

        [HttpPost]
        public async Task SetVeeamO365ObjectEditModel(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam.VeeamO365ObjectEditModelUi model)
        {
            // The UI model is converted to the server-side edit model first, so any field the
            // mapper does not copy is not sent.
            await Proxies.WindowsAgent.SetVeeamO365ObjectEditModelAsync(WebMapper.ToVeeamO365ObjectEditModel(model));
        }
    }
}
