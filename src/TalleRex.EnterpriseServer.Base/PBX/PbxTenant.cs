namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// A Hercules PBX tenant as the panel keeps it: extension range, Max* limits (-1 = unlimited) and the linked organization.
/// </summary>
public class PbxTenant
{
    public int Id { get; set; }
    public string TenantCode { get; set; } = string.Empty;
    public string TenantName { get; set; } = string.Empty;
    public int ExtensionStart { get; set; }
    public int ExtensionEnd { get; set; }
    public bool IsDisabled { get; set; }
    public bool IsImportCandidate { get; set; }
    public int? OrgItemId { get; set; }
    public string? OrgName { get; set; }
    public bool TeamsAppLinked { get; set; }
    public string? AlertEmail { get; set; }
    public string? Note { get; set; }
    public string? ExpirationDate { get; set; }
    public int MaxExtensions { get; set; } = -1;
    public int MaxChannels { get; set; } = -1;
    public int MaxInboundChannels { get; set; } = -1;
    public int MaxOutboundChannels { get; set; } = -1;
    public int MaxAnyChannels { get; set; } = -1;
    public int MaxVirtualExtensions { get; set; } = -1;
    public int MaxExternalAgents { get; set; } = -1;
    public int MaxFaxChannels { get; set; } = -1;
    public int MaxIvrs { get; set; } = -1;
    public int MaxHunts { get; set; } = -1;
    public int MaxConferences { get; set; } = -1;
    public int MaxQueues { get; set; } = -1;
    public int MaxDisas { get; set; } = -1;
    public int MaxVoicemails { get; set; } = -1;
    public int MaxCampaigns { get; set; } = -1;
    public int MaxDids { get; set; } = -1;
    public int MaxMediaFiles { get; set; } = -1;
    public int MaxConditions { get; set; } = -1;
    public int MaxPagings { get; set; } = -1;
    public int MaxFlows { get; set; } = -1;
    public int MaxCustoms { get; set; } = -1;
    public int MaxFeatures { get; set; } = -1;
    public int MaxShortNumbers { get; set; } = -1;
    public int MaxCallerIdBlacklist { get; set; } = -1;
    public int MaxAgiScripts { get; set; } = -1;
    public int MaxConduits { get; set; } = -1;
    public int MaxPhonebooks { get; set; } = -1;
    public int MaxProvisioning { get; set; } = -1;
}
