namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Defender for Endpoint devices of a tenant, one package each, with whether devices reported by an
/// outside collector were merged in (MachinesFromApiCount counts all of them, also those MDE already knows).
/// </summary>
public class DefenderDevicePackageCollection
{
    public List<DefenderDevicePackage> Packages { get; set; } = new();
    public bool HasMachinesFromApi { get; set; }
    public int MachinesFromApiCount { get; set; }
}
