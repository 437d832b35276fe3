/*
 * Holds a compliance result with missing and matched label names. Both arrays start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SensitivityLabelComplianceStatusUi
{
    public bool IsCompliant { get; set; }
    public string[] MissingLabels { get; set; } = [];
    public string[] MatchedLabels { get; set; } = [];
}
