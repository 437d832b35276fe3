namespace TalleRex.Providers.Base.Web;

/// <summary>
/// What IIS does with an error response that the application already wrote: decide itself, replace it, or pass it through.
/// </summary>
public enum HttpErrorsExistingResponse
{
    Auto = 0,
    Replace = 1,
    PassThrough = 2
}
