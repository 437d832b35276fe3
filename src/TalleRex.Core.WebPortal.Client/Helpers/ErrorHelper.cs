/*
 * Turns client-side exceptions into localized toast notifications and audit log entries.
 * ToastError dispatches on the exception type. For an ApiException, HandleApiException builds each
 * toast's text with ApiErrorShortMessage and ResolveLocalizedMessage, and picks its caption with
 * ResolveLocalizedCaption. Localization first looks up the error Kind in this class's resources
 * and falls back to the server message. Unrecognized exceptions also get a fresh reference id and
 * are written to the audit log through the static AuthController, which must be assigned before
 * such an exception reaches ToastError.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class ErrorHelper
{
    /// <summary>
    /// Shared by every caller. WriteErrorToAuditLog dereferences it, so it must be assigned first
    /// or that call throws NullReferenceException.
    /// </summary>
    public static IAuthController AuthController { get; set; }

    /// <summary>
    /// True only for an ApiException where at least one error's Kind is classified by
    /// AccessErrorKinds as an access kind; any other exception type yields false.
    /// </summary>
    public static bool IsAccessDenied(this Exception ex) =>
        ex is ApiException apiEx && apiEx.Errors.Any(e =>
            AccessErrorKinds.IsAccessKind(e.Kind));

    /// <summary>
    /// Returns the localized message of the first access-kind error, or null when the exception is
    /// not an ApiException or holds no such error.
    /// </summary>
    public static string AccessDeniedMessage(this Exception ex)
    {
        if (ex is ApiException apiEx &&
            apiEx.Errors.FirstOrDefault(e => AccessErrorKinds.IsAccessKind(e.Kind)) is { } apiError)
        {
            return ResolveLocalizedMessage(apiError);
        }
        return null;
    }

    public static string ApiErrorShortMessage(this ApiError apiError, string refId)
    {
        var message = ResolveLocalizedMessage(apiError);
        // Caps the text at 450 characters and appends an ellipsis; a 500-character message becomes
        // its first 450 characters followed by " ...".
        var safeMessage = message.Length <= 450 ? message : $"{message[..450]} ...";

        // Formats refId into the localized RefIdUrlFormat text; the result joins message and
        // reference with an HTML br tag.
        var refMessage = string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "RefIdUrlFormat"), refId);
        return $"{safeMessage}<br/>{refMessage}";
    }

    /// <summary>
    /// Prefers a resource entry named exactly as the error Kind, then the server-supplied Message,
    /// then an empty string, so ApiErrorShortMessage never reads Length on null.
    /// </summary>
    private static string ResolveLocalizedMessage(ApiError apiError)
    {
        // Try kind-based localization first (e.g. "Db.QueryTimeout" → ErrorHelper.resx 'Db.QueryTimeout')
        if (!string.IsNullOrEmpty(apiError.Kind))
        {
            var localized = LocalizationHelper.LocalizeOrNull(typeof(ErrorHelper), apiError.Kind);
            if (!string.IsNullOrEmpty(localized))
            {
                return localized;
            }
        }

        return apiError.Message ?? string.Empty;
    }

    /// <summary>
    /// Uses the Kind's part before the first dot as the group, e.g. Kind "Db.QueryTimeout" gives
    /// "Db" and looks up "Db.Caption". Returns null when Kind is empty or no entry exists.
    /// </summary>
    private static string ResolveLocalizedCaption(ApiError apiError)
    {
        if (string.IsNullOrEmpty(apiError.Kind))
        {
            return null;
        }

        var dotIndex = apiError.Kind.IndexOf('.');
        // A Kind with no dot, or one whose only dot is at index 0, uses the whole Kind as the
        // group.
        var group = dotIndex > 0 ? apiError.Kind[..dotIndex] : apiError.Kind;

        return LocalizationHelper.LocalizeOrNull(typeof(ErrorHelper), group + ".Caption");
    }

    /// <summary>
    /// Shows a toast chosen by the exception type; timeoutMs reaches every toast shown, while
    /// caption overrides the default only in some branches.
    /// </summary>
    public static async Task ToastError(this IJSRuntime js, Exception ex, string? caption = null, int timeoutMs = 5000)
    {
        switch (ex)
        {
            case ApiException apiEx:
                {
                    Console.WriteLine($"Internal Server Error: {apiEx.RefId}, {apiEx.Message}");

                    // With no structured errors, one generic toast shows the ref id; otherwise
                    // each error gets its own toast.
                    if (apiEx.Errors.Length == 0)
                    {
                        await JsHelper.ToastError(js,
                            string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), apiEx.RefId),
                            caption ?? LocalizationHelper.Localize(typeof(ErrorHelper), "InternalServerError"), timeoutMs);
                    }
                    else
                    {
                        await js.HandleApiException(apiEx, caption, timeoutMs);
                    }
                    break;
                }

            // When the server sent a RefId, the validation details are hidden. Only the generic
            // ref-id message appears, under the InternalServerError caption, and the caller's
            // caption is ignored.
            case BadRequestException badRequest:
                {
                    Console.WriteLine($"Bad Request Error: {badRequest.Error.RefId}");

                    if (!string.IsNullOrEmpty(badRequest.Error.RefId))
                    {
                        await JsHelper.ToastError(js,
                            string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), badRequest.Error.RefId ?? ""),
                            LocalizationHelper.Localize(typeof(ErrorHelper), "InternalServerError"), timeoutMs);
                    }
                    else
                    {
                        // Joins each field's messages, e.g. Errors {Name: ["required", "too
                        // long"]} becomes "Name: required; too long". With null Errors the
                        // localized UndefinedError text is shown instead.
                        await JsHelper.ToastError(js,
                            string.Join(", ", badRequest.Error.Errors?.Select(err => $"{err.Key}: {string.Join("; ", err.Value)}") ?? [LocalizationHelper.Localize(typeof(ErrorHelper), "UndefinedError")]),
                            caption ?? badRequest.Error.Title ?? LocalizationHelper.Localize(typeof(ErrorHelper), "BadRequest"), timeoutMs);
                    }

                    break;
                }

            // Access failures produce no toast and no console line here.
            case UnauthorizedAccessException:
                break;

            // Such exceptions also skip the audit log.
            case OperationCanceledException:
                // Cancellations and request timeouts are not reported to the user.
                Console.WriteLine($"Request cancelled or timed out, not reported to the user: {ex.Message}");
                break;

            default:
                {
                    // The full exception text goes only to the console; the user sees a generic
                    // message with a new reference id.
                    var exceptionDetails = ex.ToString();
                    Console.WriteLine(exceptionDetails);

                    var refId = ErrorRefIdHelper.GetErrorRefId();
                    Console.WriteLine($"Unhandled Exception: {refId}");

                    await JsHelper.ToastError(js,
                        string.Format(LocalizationHelper.Localize(typeof(ErrorHelper), "DefaultMessageFormat"), refId),
                        LocalizationHelper.Localize(typeof(ErrorHelper), "UnhandledException"), timeoutMs);

                    // Reuses the same refId so the toast and the log entry can be matched.
                    WriteErrorToAuditLog(ex, refId);
                    break;
                }
        }
    }

    /// <summary>
    /// Handles an ApiException with structured errors.
    /// Shows one toast per error: warnings as warning toasts, all other severities as error toasts.
    /// </summary>
    private static async Task HandleApiException(this IJSRuntime js, ApiException apiEx, string? caption, int timeoutMs)
    {
        foreach (var error in apiEx.Errors)
        {
            // Each toast text is truncated and carries the exception's shared RefId.
            var message = error.ApiErrorShortMessage(apiEx.RefId);
            // Caption priority: ApiError.Caption → <Kind>.Caption → caller's caption
            var errorCaption = error.Caption ?? ResolveLocalizedCaption(error) ?? caption;

            if (error.Severity == ApiErrorSeverity.Warning)
            {
                await JsHelper.ToastWarning(js, message, errorCaption, timeoutMs);
            }
            else
            {
                await JsHelper.ToastError(js, message, errorCaption, timeoutMs);
            }
        }
    }

    /// <summary>
    /// Concatenates message and stack trace for the exception and up to two levels of inner
    /// exceptions, with no separators. Deeper inner exceptions are dropped, and null parts add
    /// nothing.
    /// </summary>
    public static string ToStringDetailed(this Exception e) => e.Message +
               e.StackTrace +
               e.InnerException?.Message +
               e.InnerException?.StackTrace +
               e.InnerException?.InnerException?.Message +
               e.InnerException?.InnerException?.StackTrace;

    /// <summary>
    /// Writes a Critical entry under the SubmitData task. refId is passed as an int, or as null
    /// when it does not parse as one.
    /// </summary>
    public static async Task WriteErrorToAuditLog(Exception ex, string? refId = null)
    {
        await AuthController.WriteAuditLog(AuditLogSeverityUi.Critical,
            ClientAuditLogTaskName.SubmitData, ex.ToStringDetailed(), int.TryParse(refId, out int i) ? i : null);
    }
}
