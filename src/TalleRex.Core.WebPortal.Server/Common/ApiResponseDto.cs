namespace TalleRex.Core.WebPortal.Server.Common;

/// <summary>
/// Body of the automation API's answers (AutomationActionsController): whether the call succeeded, its data,
/// and on failure the first error's description (Message) with every error's description (Errors).
/// </summary>
public class ApiResponseDto<T>
{
    public bool IsSuccess { get; set; }
    public T Data { get; set; }
    public string Message { get; set; }
    public string[] Errors { get; set; }
}
