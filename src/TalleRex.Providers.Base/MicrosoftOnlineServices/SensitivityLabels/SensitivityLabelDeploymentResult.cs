namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

/// <summary>
/// Outcome of deploying the standard sensitivity labels and their label policy to a tenant.
/// </summary>
public class SensitivityLabelDeploymentResult
{
    public bool IsSuccess { get; set; }
    public int LabelsCreated { get; set; }
    public int LabelsSkipped { get; set; }
    public bool PolicyCreated { get; set; }
    public bool PolicyUpdated { get; set; }
    public string[] FailedLabels { get; set; } = [];
    public string[] ErrorCodes { get; set; } = [];
    public int LabelsTargetCount { get; set; }
    public string LabelsUpdated { get; set; }
    public string[] ErrorMessages { get; set; } = [];
    public string? Exception { get; set; }

    /// <summary>
    /// Records an error or warning message; an exception, when given, is kept as the result's Exception text.
    /// Does not touch IsSuccess: callers decide whether the deployment failed.
    /// </summary>
    public void AddError(string message, System.Exception? ex = null)
    {
        ErrorMessages = [.. ErrorMessages, message];
        if (ex != null)
        {
            Exception = ex.ToString();
        }
    }
}
