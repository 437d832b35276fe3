namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// A package published on a Chocolatey source.
/// </summary>
public class ChocoPackage
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Version { get; set; }
    public DateTime? PublishedDate { get; set; }
    public string Description { get; set; }
    public ChocoPackageStatus Status { get; set; }
    public int SourceId { get; set; }
    public ChocoSource Source { get; set; }
}
