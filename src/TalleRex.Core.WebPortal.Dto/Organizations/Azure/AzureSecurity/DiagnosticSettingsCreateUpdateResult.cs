/*
 * Reports whether a create or update succeeded, with an optional warning.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class DiagnosticSettingsCreateUpdateResult
{
    public bool IsSuccess { get; set; }
    public string? WarningMessage { get; set; }
}
