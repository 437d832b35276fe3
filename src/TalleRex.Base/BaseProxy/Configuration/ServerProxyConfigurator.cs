using System;
using System.Collections.Generic;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Base.BaseProxy.Configuration
{
    /// <summary>
    /// What a configured proxy sends along with each call to a server.
    /// </summary>
    public class ServerProxyConfigurator
    {
        public ServiceProviderSettings ProviderSettings { get; set; }
        public string Password { get; set; }
        public RemoteServerSettings ServerSettings { get; set; }
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// The "Settings" header of a call: every provider setting as "Name=Value".
        /// </summary>
        public static ServiceProviderSettingsSoapHeader Settings(ServerProxyConfigurator config)
        {
            var settings = new List<string>();
            if (config?.ProviderSettings != null)
            {
                foreach (string key in config.ProviderSettings.Keys)
                {
                    settings.Add(key + "=" + config.ProviderSettings[key]);
                }
            }

            return new ServiceProviderSettingsSoapHeader { Settings = settings.ToArray() };
        }
    }
}
