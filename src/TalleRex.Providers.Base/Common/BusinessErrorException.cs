namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A business operation failed with the given errors; the message joins their messages.
/// </summary>
public class BusinessErrorException : Exception
{
    public BusinessErrorException(params BusinessError[] errors)
        : base(string.Join("; ", errors.Select(e => e.Message).Where(m => !string.IsNullOrEmpty(m))))
    {
        Errors = errors;
    }

    public BusinessError[]? Errors { get; }
}
