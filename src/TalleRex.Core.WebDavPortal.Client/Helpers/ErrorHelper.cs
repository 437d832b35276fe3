using System.Net;
using System.Text.Json;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Helpers;

/// <summary>
/// Turns exceptions into toasts and handles session expiry on the client; both static controller
/// properties must be assigned at startup.
/// </summary>
public static class ErrorHelper
{
    #region Controllers

    internal static IAuthController? AuthController { get; set; }

    #endregion

    #region Auth state

    /// <summary>
    /// <see cref="AuthStateProvider"/> instance for the current client.
    /// </summary>
    internal static AuthStateProvider? AuthStateProvider { get; set; }

    #endregion

    #region Session

    /// <summary>
    /// Handles session expiration on the client side after receiving an unauthorized response:
    /// invalidates the cached user state.
    /// </summary>
    public static void SessionExpired()
    {
        AuthStateProvider?.InvalidateCurrentUser();
    }

    #endregion

    #region Api Error

    /// <summary>
    /// Returns a short message containing a clickable, copyable reference id (<c>RefId</c>) for an API error.
    /// </summary>
    /// <param name="apiError">The API error.</param>
    /// <param name="refId">The reference Id.</param>
    /// <returns>A short message containing a clickable, copyable reference id (<c>RefId</c>) for the API error.</returns>
    public static string ApiErrorShortMessage(this ApiError apiError, string refId)
    {
        var fullMessage = apiError.Message ?? string.Empty;
        // Long server messages are cut to 450 characters plus " ..." and HTML-encoded, because the
        // toast renders markup.
        var message = WebUtility.HtmlEncode(fullMessage.Length > 450 ? $"{fullMessage.AsSpan(0, 450)} ..." : fullMessage);
        var refIdHtml = string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "RefIdUrlFormat"), BuildCopyableRefId(refId));

        return message + "<br/>" + refIdHtml;
    }

    /// <summary>
    /// Builds an HTML span that shows the reference id underlined and copies it to the clipboard on click,
    /// with a brief confirmation message.
    /// </summary>
    /// <param name="refId">The reference id to copy.</param>
    /// <returns>The copyable HTML snippet.</returns>
    private static string BuildCopyableRefId(string refId)
    {
        var clickToCopy = LocalizationHelper.Localize(typeof(ErrorHelper), "ClickToCopy");
        var copiedToClipboard = LocalizationHelper.Localize(typeof(ErrorHelper), "CopiedToClipboard");
        // Serialized to a JSON string literal first and then HTML-encoded, because the value is
        // placed inside an onclick attribute as JavaScript.
        var refIdJs = WebUtility.HtmlEncode(JsonSerializer.Serialize(refId ?? string.Empty));
        var copiedToClipboardJs = WebUtility.HtmlEncode(JsonSerializer.Serialize(copiedToClipboard ?? string.Empty));
        var refIdText = WebUtility.HtmlEncode(refId ?? string.Empty);

        // copyToClipboard is a page script function whose promise resolves to a success flag; the
        // confirmation text is shown for 1200 ms and then the id is put back.
        return $"<span class=\"copy-reflink\" style=\"cursor:pointer;text-decoration:underline;\" " +
               $"title=\"{WebUtility.HtmlEncode(clickToCopy)}\" " +
               $"onclick=\"var el=this; copyToClipboard({refIdJs}).then(function(ok){{ if (!ok) return; el.textContent={copiedToClipboardJs}; setTimeout(function(){{ el.textContent={refIdJs}; }}, 1200); }})\">{refIdText}</span>";
    }

    #endregion

    #region Extensions

    /// <summary>
    /// Shows a toast describing an exception (API error, bad request or unhandled error) and, for
    /// unhandled exceptions, reports it to the server audit log. Unauthorized access exceptions are ignored.
    /// </summary>
    /// <param name="js">The JS runtime.</param>
    /// <param name="ex">The exception.</param>
    /// <param name="caption">Optional toast caption.</param>
    /// <param name="timeoutMs">Toast timeout in milliseconds.</param>
    public static async Task ToastError(this IJSRuntime js, Exception ex, string? caption = null, int timeoutMs = 5000)
    {
        switch (ex)
        {
            case ApiException apiEx:
                Console.WriteLine($"Internal Server Error: {apiEx.RefId}, {apiEx.Message}");
                // An API exception with no specific errors shows only a generic message with the
                // reference id.
                if (apiEx.Errors.Length == 0)
                {
                    await JsHelper.ToastError(js, string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), BuildCopyableRefId(apiEx.RefId)),
                        caption ?? LocalizationHelper.Localize(typeof(ErrorHelper), "InternalServerError"), timeoutMs);
                }
                else
                {
                    await js.HandleApiException(apiEx, caption, timeoutMs);
                }

                break;

            case BadRequestException badRequestEx:
                Console.WriteLine($"Bad Request Error: {badRequestEx.Error.RefId}");
                // A bad request that carries a reference id is shown like a server error; without
                // one its field errors are listed.
                if (!string.IsNullOrEmpty(badRequestEx.Error.RefId))
                {
                    await JsHelper.ToastError(js, string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), BuildCopyableRefId(badRequestEx.Error.RefId)),
                        LocalizationHelper.Localize(typeof(ErrorHelper), "InternalServerError"), timeoutMs);
                }
                else
                {
                    // Each field error is shown as "key: msg1, msg2"; when the errors are null the
                    // undefined-error text is shown instead.
                    await JsHelper.ToastError(js, WebUtility.HtmlEncode(string.Join(", ", badRequestEx.Error.Errors?.Select(err => $"{err.Key}: {string.Join(", ", err.Value ?? [])}") ?? [LocalizationHelper.Localize(typeof(ErrorHelper), "UndefinedError")])), caption ?? badRequestEx.Error.Title ??
                        LocalizationHelper.Localize(typeof(ErrorHelper), "BadRequest"), timeoutMs);
                }

                break;

            case UnauthorizedAccessException:
                // Unauthorized errors show no toast; the session handling copes with them.
                break;

            default:
                Console.WriteLine(ex);

                var refId = ErrorRefIdHelper.GetErrorRefId();
                Console.WriteLine($"Unhandled Exception: {refId}");

                await JsHelper.ToastError(
                    js,
                    string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), BuildCopyableRefId(refId)),
                    LocalizationHelper.Localize(typeof(ErrorHelper), "UnhandledException"),
                    timeoutMs);

                // Not awaited, so a failure to log cannot block or throw out of the toast path;
                // the ref id is sent only when it parses as an integer.
                _ = AuthController!.WriteAuditLog(AuditLogSeverityUi.Error, ClientAuditLogTaskName.UnhandledError, ex.ToString(), int.TryParse(refId, out var parsedRefId) ? parsedRefId : null);
                break;
        }
    }

    /// <summary>
    /// Shows one toast (error or warning) per error carried by an API exception.
    /// </summary>
    /// <param name="js">The JS runtime.</param>
    /// <param name="apiEx">The API exception.</param>
    /// <param name="caption">Default toast caption, used when an error has none of its own.</param>
    /// <param name="timeoutMs">Toast timeout in milliseconds.</param>
    private static async Task HandleApiException(this IJSRuntime js, ApiException apiEx, string? caption, int timeoutMs)
    {
        //Show multiple errors with formatted messages
        foreach (var apiError in apiEx.Errors)
        {
            var errorMessage = apiError.ApiErrorShortMessage(apiEx.RefId);

            if (apiError.Severity == ApiErrorSeverity.Warning)
            {
                await JsHelper.ToastWarning(js, errorMessage, apiError.Caption ?? caption, timeoutMs);
            }
            else
            {
                await JsHelper.ToastError(js, errorMessage, apiError.Caption ?? caption, timeoutMs);
            }
        }
    }

    #endregion
}
