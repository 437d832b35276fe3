using System.DirectoryServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    /// <summary>
    /// The server's domain over LDAP: through the named domain controller, or the one Windows picks
    /// for the domain this machine belongs to.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class ActiveDirectoryManager : IAdManager
    {
        private readonly string ldapPrefix;

        public ActiveDirectoryManager(string domainController)
        {
            ldapPrefix = string.IsNullOrEmpty(domainController) ? "LDAP://" : $"LDAP://{domainController}/";
        }

        /// <summary>
        /// Builds the account's SID from the domain's own SID (objectSid of the domain's root) and
        /// translates it to the account name the domain gives it, which differs by language.
        /// </summary>
        public string GetWellKnownAccountName(WellKnownSidType sidType)
        {
            using var rootDse = new DirectoryEntry(ldapPrefix + "RootDSE");
            var namingContext = (string)rootDse.Properties["defaultNamingContext"].Value;

            using var domain = new DirectoryEntry(ldapPrefix + namingContext);
            var domainSid = new SecurityIdentifier((byte[])domain.Properties["objectSid"].Value, 0);

            return new SecurityIdentifier(sidType, domainSid).Translate(typeof(NTAccount)).Value;
        }

        public void Dispose()
        {
        }
    }
}
