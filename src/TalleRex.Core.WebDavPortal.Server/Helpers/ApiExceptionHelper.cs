/*
 * Builds ApiException instances from business error codes, result objects and business error
 * exceptions, turning each source error into one ApiError. Messages are localized from the code
 * where the input is numeric. Negative integer codes count as errors, and ThrowApiExceptionIfError
 * throws for them.
 */
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

public static class ApiExceptionHelper
{
    public static ApiException CreateApiException(this int code, params int[] warningCodes)
    {
        // A code is a Warning only if it is listed in warningCodes; with none passed, it is always
        // an Error.
        var severity = warningCodes.Contains(code) ? ApiErrorSeverity.Warning : ApiErrorSeverity.Error;

        return new ApiException([
            new ApiError
            {
                Code = code,
                Message = BusinessErrorCodes.Localize(code),
                Severity = severity,
            }
        ]);
    }

    public static ApiException CreateApiException(this IEnumerable<int> codes)
    {
        // Unlike the single-code overload, Severity is left unset here.
        return new ApiException(codes
            .Select(code => new ApiError { Code = code, Message = BusinessErrorCodes.Localize(code) })
            .ToArray());
    }

    public static ApiException CreateApiException(this ResultObject resultObject)
    {
        // Each error code string becomes the Message only; Code stays unset.
        return new ApiException(resultObject.ErrorCodes
            .Select(x => new ApiError { Message = x })
            .ToArray());
    }

    /// <remarks>
    /// Keeps the original business error code and message, with the code also used as the caption.
    /// </remarks>
    public static ApiException CreateApiException(this BusinessErrorException? businessErrorException)
    {
        // A null exception yields an ApiException with no errors; codes that do not parse as
        // integers get Code 0.
        var errors = businessErrorException?.Errors
            .Select(b => new ApiError
            {
                Code = int.TryParse(b.Code, out var code) ? code : 0,
                Message = b.Message,
                Caption = b.Code,
            })
            .ToArray() ?? [];

        return new ApiException(errors);
    }

    public static Exception CreateException(this ResultObject resultObject)
    {
        return new Exception(string.Join(", ", resultObject.ErrorCodes));
    }

    /// <summary>
    /// Zero and positive codes count as success.
    /// </summary>
    public static bool IsError(this int code) => code < 0;

    public static void ThrowApiExceptionIfError(this int code)
    {
        // No warning codes are passed, so the thrown error always has Error severity.
        if (code.IsError())
            throw code.CreateApiException();
    }
}
