using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

/// <summary>
/// A failed HTTP call of the REST clients: the status, the short message read from the error body
/// and, for Partner Center, the numeric error code of that body.
/// </summary>
public class HttpRequestExceptionExt : HttpRequestException
{
    public HttpRequestExceptionExt(string? message, Exception? inner, HttpStatusCode? statusCode)
        : base(message, inner, statusCode)
    {
    }

    public string? ShortMessage { get; set; }

    public int? PartnerCenterErrorCode { get; set; }
}
