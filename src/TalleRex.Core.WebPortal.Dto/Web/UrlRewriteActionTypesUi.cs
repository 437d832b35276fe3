namespace TalleRex.Core.WebPortal.Dto.Web;

public enum UrlRewriteActionTypesUi
{
    /// <summary>
    /// Declared before None, yet None still holds zero; stored values, not order, decide meaning.
    /// </summary>
    Rewrite = 1,

    None = 0,

    /// <summary>
    /// Gets or sets a redirect response to the specified redirect URI.
    /// </summary>
    Redirect = 2,

    /// <summary>
    /// Gets or sets a custom response to the client.
    /// </summary>
    CustomResponse = 3,

    /// <summary>
    /// Gets or sets a request abort.
    /// </summary>
    AbortRequest = 4
}
