/*
 * Turns a HttpResponseMessage into the ASP.NET Core response. It copies the status code and reason
 * phrase first, then the message headers, then the content headers, and streams the body last.
 * Headers have to be written before the body starts going out. A null message is only caught when
 * the result runs, not when it is constructed.
 */
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebDavPortal.Server.Common;

public class HttpResponseMessageResult : IActionResult
{
    private readonly HttpResponseMessage _responseMessage;

    public HttpResponseMessageResult(HttpResponseMessage responseMessage)
    {
        _responseMessage = responseMessage;
    }

    public async Task ExecuteResultAsync(ActionContext context)
    {
        var response = context.HttpContext.Response;

        if (_responseMessage == null)
        {
            const string message = "Response message cannot be null";
            throw new InvalidOperationException(message);
        }

        // Disposing the message when the copy ends also releases its content stream.
        using (_responseMessage)
        {
            response.StatusCode = (int)_responseMessage.StatusCode;

            var responseFeature = context.HttpContext.Features.Get<IHttpResponseFeature>();
            // Some servers don't offer a response feature, and the reason phrase is then dropped.
            if (responseFeature != null) responseFeature.ReasonPhrase = _responseMessage.ReasonPhrase;

            var responseHeaders = _responseMessage.Headers;

            // The Transfer-Encoding header is set automatically by ASP.NET Core.
            if (responseHeaders.TransferEncodingChunked == true &&
                responseHeaders.TransferEncoding.Count == 1) responseHeaders.TransferEncoding.Clear();

            // Append adds values to any that are already there, so a header set earlier in the
            // pipeline can end up with more than one value.
            foreach (var header in responseHeaders)
                response.Headers.Append(header.Key, header.Value.ToArray());

            if (_responseMessage.Content != null)
            {
                var contentHeaders = _responseMessage.Content.Headers;

                // The Content-Length is a property on HttpContent. Therefore, we must
                // copy the value to the response headers.
                var contentLength = contentHeaders.ContentLength;

                foreach (var header in contentHeaders)
                    response.Headers.Append(header.Key, header.Value.ToArray());

                // The body is copied last because the status and headers can't change once it
                // starts.
                await _responseMessage.Content.CopyToAsync(response.Body);
            }
        }
    }
}
