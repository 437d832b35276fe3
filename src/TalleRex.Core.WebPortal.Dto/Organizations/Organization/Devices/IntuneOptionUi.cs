namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// One option of an Intune setting, with its item id, names, description, value and the settings
/// that depend on it.
/// </summary>
public class IntuneOptionUi
{
	public string ItemId { get; set; }

	public string Description { get; set; }

	public string Name { get; set; }

	public string DisplayName { get; set; }

	public IntuneOptionValue OptionValue { get; set; }

	public IntuneOptionDependedOnBy[] DependedOnBy { get; set; }
}
