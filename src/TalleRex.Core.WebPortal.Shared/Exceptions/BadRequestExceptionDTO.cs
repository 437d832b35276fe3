namespace TalleRex.Core.WebPortal.Shared.Exceptions;

public class BadRequest
{
    /// <summary>
    ///     Dictionary of property/errors lists.
    /// </summary>
    public Dictionary<string, string[]>? Errors { get; set; }

    /// <summary>
    ///     Title or summary of problem.
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    ///     RefId value from body of error response from server.
    /// </summary>
    public string? RefId { get; set; }

    public override string ToString()
    {
        // Without Errors the text reads "undefined error"; each key lists its messages joined with
        // "; ".
        return $"{Title ?? "Bad request"}: {string.Join(", ", Errors?.Select(err => err.Key + ": " + string.Join("; ", err.Value)) ?? new[] { "undefined error" })}";
    }
}

public class BadRequestException : Exception
{
    /// <summary>
    /// A null error throws NullReferenceException when Title is read.
    /// </summary>
    public BadRequestException(BadRequest error) : base(error.Title)
    {
        Error = error;
    }

    public BadRequest Error { get; set; }
}
