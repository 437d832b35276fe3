namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>The provider's optional services, read from its settings on each access like its other settings.</summary>
public abstract partial class ExchangeOnlineService
{
    protected MicrosoftOnlineProviderConfig Config => MicrosoftOnlineProviderConfig.From(ProviderSettings);
}

/// <summary>The optional services a Microsoft Online provider is joined to.</summary>
public class MicrosoftOnlineProviderConfig
{
    /// <summary>The threat-intelligence service; null while no tenant is set for it.</summary>
    public ThreatIntelligenceConfig ThreatIntelligence { get; init; }

    public static MicrosoftOnlineProviderConfig From(TalleRex.Providers.Base.Common.ServiceProviderSettings settings)
    {
        var tenantId = settings["ThreatIntelligenceTenantId"];
        return new MicrosoftOnlineProviderConfig
        {
            ThreatIntelligence = string.IsNullOrWhiteSpace(tenantId) ? null : new ThreatIntelligenceConfig { TenantId = tenantId }
        };
    }
}

/// <summary>The tenant whose app-only token the threat-intelligence service accepts.</summary>
public class ThreatIntelligenceConfig
{
    public string TenantId { get; init; }
}
