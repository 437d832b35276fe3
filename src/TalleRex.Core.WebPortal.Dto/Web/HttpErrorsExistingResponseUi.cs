namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Gets or sets the action that is taken for requests with an existing response, such as a 404 requests that return a statically cached custom error responses.
/// </summary>
public enum HttpErrorsExistingResponseUi
{
    /// <summary>
    /// The custom error response always replaces the existing response, unless Detailed Error messages are served and the requestor is determined to be local.
    /// </summary>
    Auto = 0,

    /// <summary>
    /// The custom error response always replaces the existing response.
    /// </summary>
    Replace = 1,

    /// <summary>
    /// The custom error response never replaces the existing response and is always ignored.
    /// </summary>
    PassThrough = 2
}
