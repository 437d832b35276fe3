/*
 * Offers server information, echo, health and connection-maintenance calls as awaitable methods.
 * The constructor builds one controller from the app settings, and every method awaits that
 * controller directly without Task.Run and returns its result unchanged.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using TalleRex.Base.Core.Web;
using TalleRex.EnterpriseServer.Models;
using TalleRex.Providers.Base.Core;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esServerInfo
    {
        private readonly esServerInfoController _base;

        /// <summary>
        /// The settings object goes only to the controller; this class keeps no other state.
        /// </summary>
        public esServerInfo(AppSettings settings)
        {
            _base = new esServerInfoController(settings);
        }
        
        public async Task<ServerConnectionInfoInstance> GetServerInfoAsync()
        {
            return await _base.GetServerInfo();
        }
        public async Task<string> EchoAsync(string message)
        {
            return await _base.Echo(message);
        }
        public async Task<byte[]> EchoBytesAsync(byte[] message)
        {
            return await _base.EchoBytes(message);
        }
        public async Task<string> SecureEchoAsync(string message)
        {
            return await _base.SecureEcho(message);
        }
        public async Task<ServerHealth> GetHealthAsync()
        {
            return await _base.GetHealth();
        }
        public async Task ResetEncryptionKeyAsync()
        {
            await _base.ResetEncryptionKey();
        }
        /// <summary>
        /// A call without arguments passes false for force to the controller.
        /// </summary>
        public async Task ResetServerConnectionInfosAsync(bool force=false)
        {
            await _base.ResetServerConnectionInfos(force);
        }
        public async Task TouchAsync()
        {
            await _base.Touch();
        }
        /// <summary>
        /// The interval is forwarded without range checks, so a zero or negative span reaches the
        /// controller as given.
        /// </summary>
        public async Task KeepAliveAsync(TimeSpan keepAlive)
        {
            await _base.KeepAlive(keepAlive);
        }
    }
}
