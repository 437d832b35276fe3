namespace TalleRex.Providers.Base.Virtualization.Config;

/// <summary>
/// An item of a virtualization library (an OS template or a DVD image) with the provisioning
/// options that apply when a machine is built from it.
/// </summary>
public class LibraryItem
{
    public string Id { get; set; }
    public string GroupId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Path { get; set; }
    public int ProcessVolume { get; set; }
    public string[] SysprepFiles { get; set; }
    public bool IsDisabled { get; set; }
    public bool LegacyNetworkAdapter { get; set; }
    public bool ProvisionComputerName { get; set; }
    public bool ProvisionAdministratorPassword { get; set; }
    public bool ProvisionNetworkAdapters { get; set; }
}
