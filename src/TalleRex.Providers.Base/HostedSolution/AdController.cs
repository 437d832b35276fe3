using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Text;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Runs Active Directory work of a provider: each Execute opens a manager from the factory the
/// provider gives, runs the work on it and disposes it, also when the work throws.
/// </summary>
public class AdController
{
    private readonly Func<IAdManager> createManager;

    public AdController(Func<IAdManager> createManager)
    {
        this.createManager = createManager ?? throw new ArgumentNullException(nameof(createManager));
    }

    public T Execute<T>(Func<IAdManager, T> action)
    {
        using var manager = createManager();
        return action(manager);
    }

    public void Execute(Action<IAdManager> action)
    {
        using var manager = createManager();
        action(manager);
    }

    /// <summary>Appends ",OU=a,OU=b" for an OU path given as "b/a" (outermost first), the way an LDAP path nests them.</summary>
    public void AppendOUPath(StringBuilder sb, string ou)
    {
        if (string.IsNullOrEmpty(ou))
            return;

        foreach (var part in ou.Split('/', StringSplitOptions.RemoveEmptyEntries).Reverse())
        {
            if (sb.Length > 0 && !sb.ToString().EndsWith('/'))
                sb.Append(',');
            sb.Append("OU=").Append(part);
        }
    }

    /// <summary>Appends ",DC=acme,DC=local" for the domain "acme.local".</summary>
    public void AppendDomainPath(StringBuilder sb, string domain)
    {
        if (string.IsNullOrEmpty(domain))
            return;

        foreach (var part in domain.Split('.', StringSplitOptions.RemoveEmptyEntries))
        {
            if (sb.Length > 0 && !sb.ToString().EndsWith('/'))
                sb.Append(',');
            sb.Append("DC=").Append(part);
        }
    }

    /// <summary>
    /// The name of a domain controller of the domain that answers and holds the root OU; the one the
    /// locator finds when none of them has it yet (replication may lag).
    /// </summary>
    public string GetActiveDomainController(string rootOU, string rootDomain)
    {
        // Without a domain name, the domain this machine belongs to.
        using var domain = Domain.GetDomain(string.IsNullOrEmpty(rootDomain)
            ? new DirectoryContext(DirectoryContextType.Domain)
            : new DirectoryContext(DirectoryContextType.Domain, rootDomain));
        var sb = new StringBuilder();
        AppendOUPath(sb, rootOU);
        AppendDomainPath(sb, rootDomain);

        foreach (DomainController dc in domain.DomainControllers)
        {
            try
            {
                if (DirectoryEntry.Exists("LDAP://" + dc.Name + "/" + sb))
                    return dc.Name;
            }
            catch (Exception)
            {
                // not reachable: try the next one
            }
        }

        return domain.FindDomainController().Name;
    }
}
