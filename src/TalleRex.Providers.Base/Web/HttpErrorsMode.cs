namespace TalleRex.Providers.Base.Web;

/// <summary>
/// How IIS answers with error pages: detailed to local requests only, custom pages, or detailed to all.
/// </summary>
public enum HttpErrorsMode
{
    DetailedLocalOnly = 0,
    Custom = 1,
    Detailed = 2
}
