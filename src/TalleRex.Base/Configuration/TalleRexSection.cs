using System.Configuration;

namespace TalleRex.Base.Configuration
{
    /// <summary>
    /// The "tallerex" section of the application's configuration file, holding its "security" element.
    /// </summary>
    public class TalleRexSection : ConfigurationSection
    {
        [ConfigurationProperty("security", IsRequired = false)]
        public SecurityElement Security
        {
            get { return (SecurityElement)this["security"]; }
            set { this["security"] = value; }
        }
    }
}
