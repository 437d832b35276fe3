using System.Security.Principal;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One connection to Active Directory, opened for the work an AdController runs and disposed after it.
/// </summary>
public interface IAdManager : IDisposable
{
    /// <summary>The account name (DOMAIN\Name) of a well-known account of the domain, e.g. Domain Admins.</summary>
    string GetWellKnownAccountName(WellKnownSidType sidType);
}
