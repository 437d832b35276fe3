/*
 * Exposes three POST endpoints, each limited to the API-key role, that pass backup data from a
 * device to the Windows agent proxy and read back its backup time mark. Every call keys the proxy
 * request by the DeviceGuid from the base controller. No state is kept beyond the injected proxy
 * provider.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Backup;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using System.Threading.Tasks;
using WinAgent = TalleRex.EnterpriseServer.Base.WindowsAgent;
namespace TalleRex.WebDavPortal.Controllers.Api.v2
{
    public class BackupController : BaseApi2Controller
    {
        private readonly IProxyProvider _proxyProvider;

        public BackupController(IProxyProvider proxyProvider)
        {
            _proxyProvider = proxyProvider;
        }

        [JwtAuthorize(AgentRoles.ApiKey)]
        [HttpPost]
        public async Task<int> SyncBackups(SyncBackupJobsModel model)
        {
            // Copies each field of the incoming model one-to-one into a new BackupPackage, so a
            // field added to the model but not listed here is not forwarded.
            await _proxyProvider.WindowsAgent.SyncBackupsAsync(DeviceGuid, new WinAgent.BackupPackage
            {
                Jobs = model.Jobs,
                Sessions = model.Sessions,
                Storages = model.Storages,
                Objects = model.Objects,
                RestorePoints = model.RestorePoints,
                ActiveObjectGuids = model.ActiveObjectGuids,
                RunningJobs = model.RunningJobs,
                LicenseExpirationDate= model.LicenseExpirationDate
            });
            // The fixed 0 is returned only after the proxy call completes, and a failure there
            // propagates as an exception instead.
            return 0;
        }

        [JwtAuthorize(AgentRoles.ApiKey)]
        [HttpPost]
        public async Task<int> SyncVeeamO365Backups(WinAgent.VeeamO365.VeeamO365Package package)
        {
            // Unlike SyncBackups, the package is forwarded exactly as received, with no field
            // copying.
            await _proxyProvider.WindowsAgent.SyncVeeamO365BackupsAsync(DeviceGuid, package);
            return 0;
        }

        [JwtAuthorize(AgentRoles.ApiKey)]
        [HttpPost]
        public async Task<WinAgent.BackupTimeMark> GetBackupTimeMark()
        {
            var mark = await _proxyProvider.WindowsAgent.GetBackupTimeMarkAsync(DeviceGuid);
            return mark;
        }
    }
}
