namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A dependency of an Intune setting: what it depends on, its parent setting, what depends on it,
/// and required and option flags.
/// </summary>
public class IntuneSettingDependencyUi
{
	public int Id { get; set; }

	public string DependentOn { get; set; }

	public string ParentSettingId { get; set; }

	public string DependedOnBy { get; set; }

	public bool Required { get; set; }

	public bool IsOption { get; set; }
}
