using System.Security.Principal;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The Active Directory connection of the Microsoft Online provider: LDAP to the domain of the server
/// the provider runs on (its AD root domain), bound serverless through the domain's name.
/// </summary>
public class MicrosoftOnlineAdManager : IAdManager
{
    public MicrosoftOnlineAdManager(string rootDomain)
    {
        DomainController = string.IsNullOrEmpty(rootDomain) ? null : rootDomain;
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
