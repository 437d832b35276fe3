namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Gets or sets HTTP errors mode.
/// </summary>
public enum HttpErrorsModeUi
{
    /// <summary>
    ///  Detailed error messages are sent to local client requests and the configured error message page or custom error response page to remote client requests so that a user can customize the error response for remote users.
    /// </summary>
    DetailedLocalOnly = 0,

    /// <summary>
    /// Custom error messages or custom error response pages are sent to all client requests.
    /// </summary>
    Custom = 1,

    /// <summary>
    /// Detailed error messages are sent to all clients.
    /// </summary>
    Detailed = 2
}
