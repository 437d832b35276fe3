using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

/// <summary>
/// Turns a Graph read that came back as an error model (GetAsyncWithErrorContent) into the exception
/// RestApiCalls throws for a failed request.
/// </summary>
public static class GraphValidationHelper
{
    /// <summary>
    /// Throws <see cref="HttpRequestExceptionExt"/> when the model has errors; a null model or one
    /// without errors passes.
    /// </summary>
    public static void ThrowIfInvalid(RestApiErrorModel? model)
    {
        if (model is not { HasErrors: true })
            return;

        string errorMessage = RestApiCalls.GetHttpShortErrorMessage(model.ErrorResponseContent ?? string.Empty);
        throw new HttpRequestExceptionExt($@"Http request GET '{model.Url}' finished with " +
            $@"StatusCode={model.ErrorStatusCode}({(int)model.ErrorStatusCode}). {errorMessage}", null, model.ErrorStatusCode)
        {
            ShortMessage = errorMessage,
            PartnerCenterErrorCode = RestApiCalls.GetPartnerCenterErrorCode(model.ErrorResponseContent)
        };
    }
}
