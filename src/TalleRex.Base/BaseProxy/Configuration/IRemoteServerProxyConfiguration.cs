using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Base.BaseProxy.Configuration
{
    /// <summary>
    /// Configuration of a proxy to a remote server: the connection, the server and the settings of
    /// the service called on it.
    /// </summary>
    public interface IRemoteServerProxyConfiguration : IServiceProxyConfiguration
    {
        RemoteServerSettings ServerSettings { get; }
        ServiceProviderSettingsSoapHeader Settings { get; }
        ServiceProviderSettings ProviderSettings { get; }
    }
}
