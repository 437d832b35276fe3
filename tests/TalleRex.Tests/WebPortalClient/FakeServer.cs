using System.Net;
using System.Text;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>Answers every request with one status and body, and keeps the requests it got.</summary>
internal sealed class FakeServer(HttpStatusCode status, string answer) : HttpMessageHandler, TalleRex.Core.WebPortal.Client.ApiProxies.IHttpClientFactory
{
	public List<HttpRequestMessage> Requests { get; } = new();
	public string? Body { get; private set; }

	public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://portal.test/") };

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		Requests.Add(request);
		Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
		return new HttpResponseMessage(status) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
	}
}

internal sealed class TestNavigation : NavigationManager
{
	public TestNavigation(string uri = "http://portal.test/") => Initialize("http://portal.test/", uri);

	protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
}
