namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>An exception of the helper, as text (full type name, message, stack trace).</summary>
public class OutputException
{
    public string Type { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    public string StackTrace { get; set; } = string.Empty;
}
