namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of a provider operation: success flag and the error codes or messages collected on failure.
/// </summary>
public class ResultObject
{
    public bool IsSuccess { get; set; }
    public List<string> ErrorCodes { get; set; } = new List<string>();
    public List<string> InfoMessages { get; set; } = new List<string>();
}
