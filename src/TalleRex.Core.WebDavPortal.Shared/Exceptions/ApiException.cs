namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

/// <summary>
/// The server's failure answer (403/500): a list of errors and the reference id of the log entry.
/// </summary>
public class ApiException : Exception
{
    public ApiError[] Errors { get; set; } = Array.Empty<ApiError>();

    public ApiException()
    {
    }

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
            list.AddRange(Errors.Select(err => $"- Code: {err.Code}, Message: {err.Message}, Caption: {err.Caption}"));
            return string.Join("; ", list.Where(o => !string.IsNullOrEmpty(o)));
        }
    }
}
