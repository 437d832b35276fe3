namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A batch of imported items, each pairing an Intune setting with its value.
/// </summary>
public class ImportedIntuneSettingsUi
{
	public ImportedItemUi[] Items { get; set; }
}
