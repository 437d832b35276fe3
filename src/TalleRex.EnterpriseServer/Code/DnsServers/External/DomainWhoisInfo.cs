using System;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>A domain's registration as its registry's WHOIS server answers it; Found is false when the registry has no such domain.</summary>
public class DomainWhoisInfo
{
    public bool Found { get; set; }
    public DateTime? CreationDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string? Registrar { get; set; }
    public string[] NameServers { get; set; } = [];
}
