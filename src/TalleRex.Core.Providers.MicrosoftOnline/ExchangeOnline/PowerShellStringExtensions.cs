namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>
/// Escapes text for use inside a single-quoted PowerShell string.
/// </summary>
public static class PowerShellStringExtensions
{
    /// <summary>
    /// Doubles straight and typographic single quotes, so that a'b becomes a''b; null gives "".
    /// </summary>
    public static string InSingleQuotes(this string value)
    {
        return TalleRex.Base.Shell.PowerShellQuote.InSingleQuotes(value);
    }
}
