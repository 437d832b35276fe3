namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// A Chocolatey package feed that RDS servers install applications from.
/// </summary>
public class ChocoSource
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public ChocoPackageStatus Status { get; set; }
}
