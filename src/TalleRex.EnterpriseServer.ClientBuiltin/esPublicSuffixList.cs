/*
 * Wraps public suffix list operations in tasks through one esPublicSuffixListController created
 * from the injected list, task manager and security objects. The info read and the validation run
 * through Task.Run, while the sync awaits the controller's own task.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPublicSuffixList
    {
        private readonly esPublicSuffixListController _base;

        public esPublicSuffixList(IPublicSuffixList publicSuffixList, ITaskManager taskManager, SecurityContext securityContext)
        {
            _base = new esPublicSuffixListController(publicSuffixList, taskManager, securityContext);
        }

        public async Task<PublicSuffixListInfo> GetPublicSuffixListInfoAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetPublicSuffixListInfo();
            });
        }

        /// <summary>
        /// The validation result is turned into an array after the await, so a null result from the
        /// controller throws here instead of being returned as null.
        /// </summary>
        public async Task<string[]> ValidatePublicSuffixLocalAdditionsAsync(string additions)
        {
            return (await Task.Run(() =>
            {
                return _base.ValidatePublicSuffixLocalAdditions(additions);
            })).ToArray();
        }

        /// <summary>
        /// Awaited directly because SyncPublicSuffixList already returns a task.
        /// </summary>
        public async Task<PublicSuffixSyncResult> SyncPublicSuffixListAsync()
        {
            return await _base.SyncPublicSuffixList();
        }
    }
}
