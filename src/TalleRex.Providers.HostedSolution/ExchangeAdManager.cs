using System.Security.Principal;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The Active Directory connection of ExchangeSE: LDAP through the domain controller Exchange prefers,
/// so objects just created are seen at once.
/// </summary>
public class ExchangeAdManager : IAdManager
{
    public ExchangeAdManager(string domainController)
    {
        DomainController = domainController;
    }

    public string DomainController { get; }

    /// <summary>Builds the account's SID from the domain's SID and translates it to the name the domain gives it.</summary>
    public string GetWellKnownAccountName(WellKnownSidType sidType)
    {
        using var domain = ((IAdManager)this).GetRootADObject();
        var domainSid = new SecurityIdentifier((byte[])domain.Properties["objectSid"].Value, 0);
        return new SecurityIdentifier(sidType, domainSid).Translate(typeof(NTAccount)).Value;
    }

    public void Dispose()
    {
    }
}
