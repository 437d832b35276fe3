namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

/// <summary>
/// One error carried by an <see cref="ApiException"/>.
/// </summary>
public class ApiError
{
    public string? Caption { get; set; }

    public string? Message { get; set; }

    /// <summary>
    ///     Business error code, when the error has one.
    /// </summary>
    public int? Code { get; set; }

    public ApiErrorSeverity Severity { get; set; }
}
