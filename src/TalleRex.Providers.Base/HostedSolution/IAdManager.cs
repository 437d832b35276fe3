using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One connection to Active Directory, opened for the work an AdController runs and disposed after it.
/// </summary>
public interface IAdManager : IDisposable
{
    /// <summary>The account name (DOMAIN\Name) of a well-known account of the domain, e.g. Domain Admins.</summary>
    string GetWellKnownAccountName(WellKnownSidType sidType);

    /// <summary>The domain controller the manager binds to; null lets Windows pick one of the machine's domain.</summary>
    string DomainController => null;

    /// <summary>The entry at an LDAP path (LDAP://[server/]distinguishedName).</summary>
    DirectoryEntry GetADObject(string path) => new DirectoryEntry(path);

    bool AdObjectExists(string path) => DirectoryEntry.Exists(path);

    /// <summary>The root of the domain: the naming context the RootDSE of the domain controller names as default.</summary>
    DirectoryEntry GetRootADObject()
    {
        using var rootDse = new DirectoryEntry(ActiveDirectoryUtils.AddADPrefix("RootDSE", DomainController));
        var namingContext = (string)rootDse.Properties["defaultNamingContext"].Value;
        return new DirectoryEntry(ActiveDirectoryUtils.AddADPrefix(namingContext, DomainController));
    }

    /// <summary>
    /// The NetBIOS name of the domain (e.g. ACME for acme.local): the nETBIOSName of the domain's crossRef
    /// object in the Partitions container of the configuration naming context.
    /// </summary>
    string GetNETBIOSDomainName()
    {
        using var rootDse = new DirectoryEntry(ActiveDirectoryUtils.AddADPrefix("RootDSE", DomainController));
        var namingContext = (string)rootDse.Properties["defaultNamingContext"].Value;
        var configurationContext = (string)rootDse.Properties["configurationNamingContext"].Value;

        using var partitions = new DirectoryEntry(ActiveDirectoryUtils.AddADPrefix("CN=Partitions," + configurationContext, DomainController));
        using var searcher = new DirectorySearcher(partitions)
        {
            Filter = "(&(objectClass=crossRef)(nCName=" + namingContext + ")(nETBIOSName=*))",
            PropertiesToLoad = { "nETBIOSName" }
        };
        var result = searcher.FindOne();
        return result?.Properties["nETBIOSName"].Count > 0 ? (string)result.Properties["nETBIOSName"][0] : null;
    }

    /// <summary>
    /// The user of the domain with this user principal name (e.g. jdoe@acme.local), looked up under the
    /// container of this distinguished name (e.g. OU=Users,DC=acme,DC=local), or in the whole domain when
    /// it is null; null when there is none. The principal keeps the context it was found in open.
    /// </summary>
    UserPrincipal GetUser(string userPrincipalName, string container)
    {
        var context = new PrincipalContext(ContextType.Domain, DomainController, container);
        return UserPrincipal.FindByIdentity(context, IdentityType.UserPrincipalName, userPrincipalName);
    }
}
