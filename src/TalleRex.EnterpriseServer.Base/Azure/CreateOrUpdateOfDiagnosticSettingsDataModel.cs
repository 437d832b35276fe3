namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// The Log Analytics workspace and the name of a diagnostic setting to create or update for an organization.
/// </summary>
public class CreateOrUpdateOfDiagnosticSettingsDataModel
{
    public int ItemId { get; set; }
    public string WorkspaceId { get; set; }
    public string DiagnosticSettingName { get; set; }
}
