using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using TalleRex.Connectors.Base;

namespace TalleRex.Tests.Connectors;

/// <summary>
/// Answers every request a connector sends with <c>respond</c> and keeps the requests (with
/// their bodies read) for the test to check. No request leaves the process.
/// </summary>
internal sealed class RecordingHandler(Func<HttpRequestMessage, HttpResponseMessage> respond) : HttpMessageHandler
{
    public List<(HttpRequestMessage Request, string? Body)> Requests { get; } = new();

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        var body = request.Content is null ? null : await request.Content.ReadAsStringAsync(ct);
        lock (Requests) Requests.Add((request, body));
        return respond(request);
    }

    public static HttpResponseMessage Json(string json, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
}

internal static class ConnectorTestHost
{
    /// <summary>
    /// Registers a connector through its own <c>Add...Connector</c> extension and routes every
    /// named HttpClient it asks for through <paramref name="handler"/>.
    /// </summary>
    public static ISaaSConnector Build(Action<IServiceCollection> addConnector, HttpMessageHandler handler)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        addConnector(services);
        services.ConfigureAll<HttpClientFactoryOptions>(o =>
            o.HttpMessageHandlerBuilderActions.Add(b => b.PrimaryHandler = handler));
        return services.BuildServiceProvider().GetRequiredService<ISaaSConnector>();
    }
}
