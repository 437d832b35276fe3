/*
 * Describes one diagnostic setting: its name, workspace, retention days and a requirements flag
 * set by the caller.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class DiagnosticSettingsUi
{
    public string? Name { get; set; }
    public string? WorkspaceId { get; set; }
    public int RetentionDays { get; set; }
    public bool MeetRequirements { get; set; }
}
