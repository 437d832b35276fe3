/*
 * Asks for a diagnostic setting, by name and workspace, for the item that ItemId identifies.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class DiagnosticSettingsCreateUpdateUi
{
    public int ItemId { get; set; }
    public string? WorkspaceId { get; set; }
    public string? DiagnosticSettingName { get; set; }
}
