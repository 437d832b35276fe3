namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// A Chocolatey package as seen on an RDS server or collection: the offered version and the installed one.
/// </summary>
public class ChocoApplication
{
    public int PackageId { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Version { get; set; }
    public string InstalledVersion { get; set; }
}
