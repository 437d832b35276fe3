using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.DNS
{
    /// <summary>A DNS zone kept for a hosting package; Name is the zone name.</summary>
    public class DnsZone : ServiceProviderItem
    {
    }
}
