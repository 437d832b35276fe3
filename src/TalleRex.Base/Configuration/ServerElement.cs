using System.Configuration;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Base.Configuration
{
    /// <summary>
    /// The "server" settings: which service bindings the administrator allows or disables.
    /// </summary>
    public class ServerElement : ConfigurationSection
    {
        /// <summary>Bindings to offer; None (the default) means all that the runtime serves.</summary>
        [ConfigurationProperty("AvailableBindings", IsRequired = false, DefaultValue = Bindings.None)]
        public Bindings AvailableBindings
        {
            get { return (Bindings)this["AvailableBindings"]; }
            set { this["AvailableBindings"] = value; }
        }

        /// <summary>Bindings never to offer.</summary>
        [ConfigurationProperty("DisabledBindings", IsRequired = false, DefaultValue = Bindings.None)]
        public Bindings DisabledBindings
        {
            get { return (Bindings)this["DisabledBindings"]; }
            set { this["DisabledBindings"] = value; }
        }

        /// <summary>The server's HTTP address, e.g. "http://*:9003"; a "*" stands for the host name.</summary>
        [ConfigurationProperty("HttpUrl", IsRequired = false, DefaultValue = null)]
        public string HttpUrl
        {
            get { return this["HttpUrl"] as string; }
            set { this["HttpUrl"] = value; }
        }

        /// <summary>The server's HTTPS address.</summary>
        [ConfigurationProperty("HttpsUrl", IsRequired = false, DefaultValue = null)]
        public string HttpsUrl
        {
            get { return this["HttpsUrl"] as string; }
            set { this["HttpsUrl"] = value; }
        }

        /// <summary>The server's net.tcp address.</summary>
        [ConfigurationProperty("NetTcpUrl", IsRequired = false, DefaultValue = null)]
        public string NetTcpUrl
        {
            get { return this["NetTcpUrl"] as string; }
            set { this["NetTcpUrl"] = value; }
        }

        /// <summary>The server's named-pipe address.</summary>
        [ConfigurationProperty("NetPipeUrl", IsRequired = false, DefaultValue = null)]
        public string NetPipeUrl
        {
            get { return this["NetPipeUrl"] as string; }
            set { this["NetPipeUrl"] = value; }
        }

        public bool HasHttpUrl => !string.IsNullOrEmpty(HttpUrl);
        public bool HasHttpsUrl => !string.IsNullOrEmpty(HttpsUrl);
        public bool HasNetTcpUrl => !string.IsNullOrEmpty(NetTcpUrl);
        public bool HasNetPipeUrl => !string.IsNullOrEmpty(NetPipeUrl);
        public bool HasAnyUrl => HasHttpUrl || HasHttpsUrl || HasNetTcpUrl || HasNetPipeUrl;
    }
}
