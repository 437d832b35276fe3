namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: imported intune settings.
/// </summary>
public class ImportedIntuneSettings
{
    public ImportedItem[] Items { get; set; }
}
