/*
 * Connector settings that hold sender IPs, domains, EF users and EF skip IPs as comma-separated
 * strings. IsMissedIPExists compares the two IP lists and reports whether some sender IP has no
 * equal entry in EFSkipIPs.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;
public class InboudMailConnectorUI
{
    public string Identity { get; set; }
    [LocRequired]
    public string Name { get; set; }
    public string SenderIPAddresses { get; set; }
    public string SenderDomains { get; set; }
    public bool Enabled { get; set; }
    public bool RequireTls { get; set; }
    public bool RestrictDomainsToIPAddresses { get; set; }
    public string EFUsers { get; set; }
    public string EFSkipIPs { get; set; }
    public bool EFSkipLastIP { get; set; }
    public bool IsEmailRouteAttached { get; set; }

    public bool IsMissedIPExists
    {
        get
        {
            var arr = SenderIPAddresses?.Split(",") ?? [];
            var arr2 = EFSkipIPs?.Split(",") ?? [];

            // Returns true whenever sender entries outnumber skip entries, without comparing any
            // values.
            if (arr.Length > arr2.Length)
            {
                return true;
            }
            
            var strings = arr.GroupJoin(arr2,
                        sip => sip,
                        eip => eip,
                        (sip, tmp) => new { sip = sip, tmp = tmp.DefaultIfEmpty() })
                    .SelectMany(
                        a => a.tmp,
                        (a, x) => new { a, x })
                    .Where(a => a.x == null)
                    .Select(a => a.a.sip)
                ;
            return strings.Any();
        }
    }
}
