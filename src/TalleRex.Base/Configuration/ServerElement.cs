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
    }
}
