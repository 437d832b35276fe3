namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of a provider operation: success flag and the error codes or messages collected on failure.
/// </summary>
public class ResultObject
{
    public bool IsSuccess { get; set; }
    public List<string> ErrorCodes { get; set; } = new List<string>();
    public List<string> InfoMessages { get; set; } = new List<string>();
    /// <summary>A value that the operation hands back besides success, such as the path of what it created.</summary>
    public string AdditionalInfo { get; set; }

    /// <summary>
    /// Records an error and marks the result failed; the exception's message follows the error
    /// code when it adds something to it.
    /// </summary>
    public void AddError(string errorCode, Exception ex = null)
    {
        var message = ex == null || string.IsNullOrEmpty(ex.Message) || errorCode == ex.Message
            ? errorCode
            : $"{errorCode}: {ex.Message}";
        ErrorCodes.Add(message);
        IsSuccess = false;
    }
}
