namespace TalleRex.Providers.Base.Common;

/// <summary>
/// One error of a failed business operation: a code (e.g. a Graph error code or the name of the
/// step that failed) and its message.
/// </summary>
public class BusinessError
{
    public string? Code { get; set; }
    public string? Message { get; set; }
}
