/*
 * Summarizes a label deployment: label counts, flags for policy creation and update, and failed
 * labels with their error codes.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SensitivityLabelDeploymentResultUi
{
    public bool IsSuccess { get; set; }
    public int LabelsCreated { get; set; }
    public int LabelsSkipped { get; set; }
    public bool PolicyCreated { get; set; }
    public bool PolicyUpdated { get; set; }
    public string[] FailedLabels { get; set; } = [];
    public string[] ErrorCodes { get; set; } = [];
    public int LabelsTargetCount { get; set; }
    /// <summary>
    /// This is a string rather than a count, and it is null until set.
    /// </summary>
    public string LabelsUpdated { get; set; }
}
