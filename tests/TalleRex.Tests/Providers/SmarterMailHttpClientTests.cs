using Newtonsoft.Json.Linq;
using SmarterMailHttpClient = TalleRex.Core.Providers.Mail.SmarterMail.HttpClient;
using TalleRex.Core.Providers.Mail.SmarterMail;

namespace TalleRex.Tests.Providers;

public class SmarterMailHttpClientTests
{
    private const string Json = "application/json";

    [Fact]
    public void Post_sends_json_with_bearer_token_and_validates_reply()
    {
        using var host = new LoopbackHost(r => r.PathAndQuery == "/api/v1/auth/authenticate-user"
            ? (200, "{\"accessToken\":\"tok\"}", Json)
            : (200, "{\"success\":true,\"id\":42}", Json));
        var validated = new List<JToken>();
        using var client = new SmarterMailHttpClient(host.Url,
            c => c.Post<JObject>("api/v1/auth/authenticate-user", new { username = "admin" })["accessToken"]!.Value<string>(),
            validated.Add, m => new SmarterMailException(m));

        var reply = client.Post<JObject>("api/v1/settings/domain/users", new { name = "bob" });

        Assert.Equal(42, reply["id"]!.Value<int>());
        var login = host.Requests[0];
        var call = host.Requests[1];
        Assert.Null(login.Authorization);
        Assert.Equal("Bearer tok", call.Authorization);
        Assert.Equal("bob", JObject.Parse(call.Body)["name"]!.Value<string>());
        Assert.Equal(2, validated.Count);
    }

    [Fact]
    public void Failed_request_throws_the_error_providers_exception_with_the_body()
    {
        using var host = new LoopbackHost(_ => (400, "{\"message\":\"bad domain\"}", Json));
        using var client = new SmarterMailHttpClient(host.Url, null, null, m => new SmarterMailException(m));

        var ex = Assert.Throws<SmarterMailException>(() => client.Get<JObject>("api/v1/x"));

        Assert.Contains("bad domain", ex.Message);
    }

    [Fact]
    public void Disposed_client_refuses_requests()
    {
        var client = new SmarterMailHttpClient("http://localhost/", null, null, null);
        client.Dispose();

        Assert.Throws<ObjectDisposedException>(() => client.Get<string>("x"));
    }
}
