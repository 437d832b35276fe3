namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings data model.
/// </summary>
public class WinAgentSettingsDataModel
{
    public int Id { get; set; }
    public string Name { get; set; }
}
