/*
 * Turns Microsoft Graph OData errors and other exceptions into a BusinessErrorException, so
 * callers deal with one error type. The error list always starts with the top-level code and
 * message, which are both null when Error is null. Each AdditionalData entry then adds one more
 * error. That error is the entry's text read as a BusinessError when it has a non-empty code, and
 * otherwise the entry's key paired with its raw text. Every path through
 * ThrowBusinessErrorExceptionOrRethrow throws a new BusinessErrorException.
 */
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Providers.Base.Common;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

public static class BusinessErrorExceptionHelper
{
    public static BusinessErrorException GetBusinessErrorException(this ODataError oDataError)
    {
        // The first entry is added unconditionally, so the resulting array is never empty.
        var businessErrors = new List<BusinessError>
        {
            new()
            {
                Code = oDataError.Error?.Code,
                Message = oDataError.Error?.Message
            }
        };

        if (oDataError.Error != null)
        {
            businessErrors.AddRange(oDataError.Error.AdditionalData.Select(data =>
            {
                var rawText = data.Value?.ToString();
                // A value such as {"code":"X","message":"m"} becomes that error, while plain text
                // fails to parse, yields null, and falls back to Code = key.
                var errorTarget = rawText == null ? null : TryDeserializeBusinessError(rawText);
                return !string.IsNullOrEmpty(errorTarget?.Code)
                    ? errorTarget
                    : new BusinessError
                    {
                        Code = data.Key,
                        Message = rawText
                    };
            }));
        }

        return new BusinessErrorException(businessErrors.ToArray());
    }

    /// <summary>
    /// Only JsonException is caught and turned into null, so non-JSON text takes the fallback path
    /// instead of aborting the whole conversion.
    /// </summary>
    private static BusinessError TryDeserializeBusinessError(string text)
    {
        try
        {
            return JsonConvert.DeserializeObject<BusinessError>(text);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static void ThrowBusinessErrorExceptionOrRethrow(this Exception ex)
    {
        ThrowBusinessErrorExceptionOrRethrow(ex, string.Empty);
    }

    public static void ThrowBusinessErrorExceptionOrRethrow(this Exception ex, string code)
    {
        switch (ex)
        {
            // Typed Graph errors are unwrapped so their real code and message reach the caller.
            case ODataError oDataError:
                throw oDataError.GetBusinessErrorException();
            // An AggregateException is unwrapped only when its direct inner exception is an
            // ODataError.
            case AggregateException { InnerException: ODataError innerODataError }:
                throw innerODataError.GetBusinessErrorException();
            // Any other exception becomes a single error with the given code (empty from the
            // one-argument overload) and the exception's message.
            default:
                throw new BusinessErrorException(new BusinessError
                {
                    Code = code,
                    Message = ex.Message
                });
        }
    }
}
