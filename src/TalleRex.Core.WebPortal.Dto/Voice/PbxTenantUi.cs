/*
 * Display form of a PBX tenant, adding import-candidate, organization name and app-link flags to
 * the fields the edit form carries.
 */
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxTenantUi
	  {
		    public int Id { get; set; }
		    public string TenantCode { get; set; } = string.Empty;
		    public string TenantName { get; set; } = string.Empty;
		    /// <summary>
		    /// The extension range is nullable here, so a missing range stays null instead of
		    /// reading as 0 as it does in PbxTenantEditUi.
		    /// </summary>
		    public int? ExtensionStart { get; set; }
		    public int? ExtensionEnd { get; set; }
		    /// <summary>
		    /// Each limit starts at -1 as in the edit form; both types list the same 28 limits, so
		    /// copying between them needs every one mapped.
		    /// </summary>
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
		    public bool IsDisabled { get; set; }
		    public bool IsImportCandidate { get; set; }
		    /// <summary>
		    /// OrgItemId and OrgName are both nullable and set independently; nothing ties a
		    /// non-null OrgName to a non-null OrgItemId.
		    /// </summary>
		    public int? OrgItemId { get; set; }
		    public string? OrgName { get; set; }
		    public bool TeamsAppLinked { get; set; }
		    /// <summary>
		    /// Unlike the edit form, these text fields are nullable and start null rather than
		    /// empty.
		    /// </summary>
		    public string? AlertEmail { get; set; }
		    public string? Note { get; set; }
		    public string? ExpirationDate { get; set; }
	  }
}
