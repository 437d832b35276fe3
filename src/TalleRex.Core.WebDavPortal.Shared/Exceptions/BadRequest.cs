namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

/// <summary>
/// Body of a 400 answer: a title, the field errors and the server's reference id.
/// </summary>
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
        return $"{Title ?? "Bad request"}: {string.Join(", ", Errors?.Select(err => err.Key + ": " + string.Join("; ", err.Value)) ?? new[] { "undefined error" })}";
    }
}
