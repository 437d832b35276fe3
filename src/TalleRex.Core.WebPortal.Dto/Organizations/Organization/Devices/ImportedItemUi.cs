namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Pairs one Intune setting with the value imported for it, held as a string.
/// </summary>
public class ImportedItemUi
{
	public IntuneSettingUi Setting { get; set; }

	public string Value { get; set; }
}
