namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// One page of the packages of a Chocolatey source and the total count.
/// </summary>
public class ChocoPackagesPaged
{
    public int Count { get; set; }
    public ChocoPackage[] Items { get; set; }
}
