namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

/// <summary>
/// A package of a Chocolatey feed, with its status in that feed.
/// </summary>
public class ChocoPackageUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Version { get; set; }
    public DateTime? PublishedDate { get; set; }
    public string Description { get; set; }
    public ChocoPackageStatusUi Status { get; set; }
    public int SourceId { get; set; }
    public ChocoSourceUi Source { get; set; }
}
