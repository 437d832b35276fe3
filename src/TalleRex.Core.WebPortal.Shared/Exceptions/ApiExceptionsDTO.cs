/*
 * ApiError holds one error entry from a server response, and ApiException carries a set of these
 * entries. The exception's Message joins the base message, the RefId and a line for every entry
 * into one string. Callers can therefore log a single text and still see each server error.
 */
namespace TalleRex.Core.WebPortal.Shared.Exceptions;

public class ApiError
{
    public string? Caption { get; set; }

    public string? Message { get; set; }

    /// <summary>
    ///     Some custom extensibility codes.
    /// </summary>
    public int? Code { get; set; }

    public ApiErrorSeverity Severity { get; set; }

    public string? Kind { get; set; }
}

public class ApiException : Exception
{
    public ApiError[] Errors { get; set; } = Array.Empty<ApiError>();

    public ApiException()
    {
    }

    /// <summary>
    /// The message text also becomes the only error entry, so Message shows it twice, e.g. "boom; -
    /// Code: , Message: boom, Caption: ".
    /// </summary>
    public ApiException(string message, Exception? innerException = null) : base(message, innerException)
    {
        Errors = new[] { new ApiError { Message = message } };
    }

    public ApiException(params ApiError[] errors)
    {
        Errors = errors;
    }

    /// <summary>
    ///     RefId value from body of error response from server.
    /// </summary>
    public string? RefId { get; set; }

    public override string Message
    {
        get
        {
            var list = new List<string> { base.Message };
            if (!string.IsNullOrEmpty(RefId))
                list.Add("RefId: " + RefId);
            // Null fields print as empty. Blank parts are removed before joining with "; ", so a
            // missing RefId adds nothing.
            list.AddRange(Errors.Select(err => $"- Code: {err.Code}, Message: {err.Message}, Caption: {err.Caption}"));
            return string.Join("; ", list.Where(o => !string.IsNullOrEmpty(o)));
        }
    }
}
