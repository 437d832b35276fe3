namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A Chocolatey application offered to (or installed on) an RDS server; InstalledVersion is empty when it
/// is not installed.
/// </summary>
public class ChocoApplicationUi
{
    public int PackageId { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Version { get; set; }
    public string InstalledVersion { get; set; }
}
