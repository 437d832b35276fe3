/*
 * Turns an HttpResponseMessage, such as the result of an outgoing HttpClient call, into the
 * ASP.NET Core response for the current action. The status code, reason phrase and all headers are
 * written before the body is streamed, because headers can no longer change once the body has
 * started. The message is disposed when copying ends.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Common
{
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

            // The check runs when the result executes, not at construction, so a null message
            // shows up only when the action result is run.
            if (_responseMessage == null)
            {
                var message = "Response message cannot be null";
                throw new InvalidOperationException(message);
            }

            using (_responseMessage)
            {
                response.StatusCode = (int)_responseMessage.StatusCode;

                var responseFeature = context.HttpContext.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpResponseFeature>();
                if (responseFeature != null)
                {
                    responseFeature.ReasonPhrase = _responseMessage.ReasonPhrase;
                }

                var responseHeaders = _responseMessage.Headers;

                // Ignore the Transfer-Encoding header if it is just "chunked"
                // We let the host decide about whether the response should be chunked or not
                if (responseHeaders.TransferEncodingChunked == true &&
                    responseHeaders.TransferEncoding.Count == 1)
                {
                    // Clearing a lone chunked value keeps the header loop below from copying it.
                    responseHeaders.TransferEncoding.Clear();
                }

                foreach (var header in responseHeaders)
                {
                    // Append adds to any value already set on the response rather than replacing
                    // it.
                    response.Headers.Append(header.Key, header.Value.ToArray());
                }

                if (_responseMessage.Content != null)
                {
                    var contentHeaders = _responseMessage.Content.Headers;

                    // Content headers such as Content-Type and Content-Length belong to the
                    // content object, not to the message headers, so they need their own pass.
                    foreach (var header in contentHeaders)
                    {
                        response.Headers.Append(header.Key, header.Value.ToArray());
                    }

                    await _responseMessage.Content.CopyToAsync(response.Body);
                }
            }
        }
    }
}
