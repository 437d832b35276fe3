namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A custom error page of a web site or virtual directory: the status code (and sub-code) it answers, how the
/// content is served (HandlerType) and the content itself, with the site's default error mode and response handling.
/// </summary>
public class HttpError
{
    public HttpErrorsMode DefaultHttpErrorsMode { get; set; }
    public HttpErrorsExistingResponse DefaultHttpErrorsExistingResponse { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorSubcode { get; set; }
    public string HandlerType { get; set; }
    public string ErrorContent { get; set; }
}
