namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

/// <summary>
/// A Chocolatey feed (package source) that RDS servers install applications from.
/// </summary>
public class ChocoSourceUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public ChocoSourceStatusUi Status { get; set; }
}
