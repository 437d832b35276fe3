using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

/// <summary>
/// An outbound connector (Get-/New-/Set-OutboundConnector); its properties are sent by name as cmdlet parameters.
/// </summary>
public class ExchangeOnlineOutboundConnector
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public List<string> SmartHosts { get; set; }
    public bool UseMxRecord { get; set; }
    public bool IsTransportRuleScoped { get; set; }
    public string TlsSettings { get; set; }
    public List<string> RecipientDomains { get; set; }
}
