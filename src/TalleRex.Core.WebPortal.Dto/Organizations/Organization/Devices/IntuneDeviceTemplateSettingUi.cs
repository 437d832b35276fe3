namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A setting chosen in a template, linked to its catalog entry.
/// </summary>
public class IntuneDeviceTemplateSettingUi
{
	/// <summary>
	/// Template setting ID
	/// </summary>
	public int Id { get; set; }

	public int SettingCatalogId { get; set; }

	public int TemplateId { get; set; }

	/// <summary>
	/// A string setting key, separate from the numeric Id and SettingCatalogId.
	/// </summary>
	public string SettingId { get; set; }

	public string Options { get; set; }

	/// <summary>
	/// Selected value
	/// </summary>
	public string Value { get; set; }

	public string UxBehavior { get; set; }

	/// <summary>
	/// Settings source category name (profile service)
	/// </summary>
	public string Category { get; set; }

	/// <summary>
	/// Settings source display name
	/// </summary>
	public string DisplayName { get; set; }

	public IntuneSettingDependencyUi[] Dependencies { get; set; }
}
