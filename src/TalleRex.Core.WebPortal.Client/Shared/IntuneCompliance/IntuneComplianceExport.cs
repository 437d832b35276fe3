/*
 * Shape of an exported Intune compliance profile, a platform plus its settings, with JSON names
 * set through Newtonsoft attributes.
 */
using System.Text.Json.Serialization;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;

public class IntuneComplianceExport
{
	[JsonProperty("platform")]
	public IntuneSettingsPlatformTypeUi? Platform { get; set; }

	[JsonProperty("settings")]
	public IntuneComplianceExportSetting[] Settings { get; set; }
}

public class IntuneComplianceExportSetting
{
	/// <summary>
	/// Id and ProfileId are plain ints, so missing values read as 0.
	/// </summary>
	[JsonProperty("id")]
	public int Id { get; set; }

	[JsonProperty("profileId")]
	public int ProfileId { get; set; }

	[JsonProperty("settingId")]
	public string SettingId { get; set; }

	/// <summary>
	/// Name is written and read as displayName, not name.
	/// </summary>
	[JsonProperty("displayName")]
	public string Name { get; set; }

	[JsonProperty("settingValue")]
	public string SettingValue { get; set; }
}
