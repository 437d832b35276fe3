using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;

/// <summary>
/// A retention policy as Get-RetentionPolicy returns it; Tags are its retention policy tags, each
/// looked up by the identity the cmdlet lists (New-/Set-RetentionPolicy send their Ids back).
/// </summary>
public class ExchangeOnlineRetentionPolicy
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<ExchangeOnlineRetentionPolicyTag> Tags { get; set; }
}
