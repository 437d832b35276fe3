using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Routing;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A relayed HTTP response keeps its status, headers, content headers and body; a lone chunked
/// transfer encoding is left to the host.
/// </summary>
public class HttpResponseMessageResultTests
{
	[Fact]
	public async Task The_relayed_response_keeps_status_headers_and_body_but_not_a_lone_chunked_encoding()
	{
		var message = new HttpResponseMessage(HttpStatusCode.Accepted) { Content = new StringContent("body", Encoding.UTF8, "text/plain") };
		message.Headers.Add("X-Relayed", "yes");
		message.Headers.TransferEncodingChunked = true;
		var http = new DefaultHttpContext();
		http.Response.Body = new MemoryStream();

		await new HttpResponseMessageResult(message).ExecuteResultAsync(new ActionContext(http, new RouteData(), new ActionDescriptor()));

		Assert.Equal(202, http.Response.StatusCode);
		Assert.Equal("yes", http.Response.Headers["X-Relayed"].ToString());
		Assert.Equal("text/plain; charset=utf-8", http.Response.Headers.ContentType.ToString());
		Assert.False(http.Response.Headers.ContainsKey("Transfer-Encoding"));
		Assert.Equal("body", Encoding.UTF8.GetString(((MemoryStream)http.Response.Body).ToArray()));
	}
}
