/*
 * Describes one library entry through plain settable properties: identity and text fields, a path,
 * string-valued volume and sysprep fields, and boolean flags for disabling the entry and for
 * provisioning options.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

public class LibraryItemUi
{
	public string Id { get; set; }

	public string Name { get; set; }

	public string Description { get; set; }

	public string Path { get; set; }

	public string ProcessVolume { get; set; }

	public string SysprepFiles { get; set; }

	public bool IsDisabled { get; set; }

	public bool LegacyNetworkAdapter { get; set; }

	public bool ProvisionComputerName { get; set; }

	public bool ProvisionAdministratorPassword { get; set; }

	public bool ProvisionNetworkAdapters { get; set; }

	/// <summary>
	/// Held as a string, like Id; nothing here links it to any other entry.
	/// </summary>
	public string GroupId { get; set; }
}
