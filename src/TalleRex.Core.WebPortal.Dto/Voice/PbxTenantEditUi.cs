/*
 * Editable form of a PBX tenant: code, name, optional organization link, extension range,
 * per-resource limits, disabled flag, alert email, note and expiration date.
 */
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxTenantEditUi
	  {
		    public int Id { get; set; }

		    public string TenantCode { get; set; } = string.Empty;
		    public string TenantName { get; set; } = string.Empty;

		    public int? OrgItemId { get; set; }

		    /// <summary>
		    /// ExtensionStart and ExtensionEnd are plain ints here, so an unset range reads as 0 to
		    /// 0, whereas PbxTenantUi makes both nullable; nothing here checks that start is at
		    /// most end.
		    /// </summary>
		    public int ExtensionStart { get; set; }
		    public int ExtensionEnd { get; set; }

		    /// <summary>
		    /// Every limit from MaxExtensions to MaxProvisioning starts at -1, so a new instance
		    /// never reports 0 for a limit it was not given; code copying values in must set each
		    /// one explicitly.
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

		    /// <summary>
		    /// These strings default to empty rather than null, and ExpirationDate stays as text
		    /// with no parsing here.
		    /// </summary>
		    public string AlertEmail { get; set; } = string.Empty;
		    public string Note { get; set; } = string.Empty;
		    public string ExpirationDate { get; set; } = string.Empty;
	  }
}
