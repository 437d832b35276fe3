using System.Net;
using TalleRex.Core.Providers.Statistics.Matomo;

namespace TalleRex.Tests.Providers;

public class MatomoApiClientTests
{
    private const string Json = "application/json";

    private static Dictionary<string, string> Form(string body) =>
        body.Split('&').Select(p => p.Split('=', 2))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));

    [Fact]
    public void GetAllSites_posts_api_call_with_token_and_maps_sites()
    {
        using var host = new LoopbackHost(_ => (200,
            "[{\"idsite\":\"5\",\"name\":\"example.com\",\"main_url\":\"http://example.com\"}]", Json));

        var sites = new MatomoApiClient(host.Url, "secret").GetAllSites();

        var request = host.Requests.Single();
        Assert.Equal("/index.php", request.PathAndQuery);
        var form = Form(request.Body);
        Assert.Equal(("API", "SitesManager.getAllSites", "JSON", "secret"),
            (form["module"], form["method"], form["format"], form["token_auth"]));
        var site = Assert.Single(sites);
        Assert.Equal((5, "example.com"), (site.IdSite, site.Name));
    }

    [Fact]
    public void Error_reply_throws_with_matomo_message()
    {
        using var host = new LoopbackHost(_ => (200, "{\"result\":\"error\",\"message\":\"no access\"}", Json));

        var ex = Assert.Throws<InvalidOperationException>(() => new MatomoApiClient(host.Url, "t").DeleteSite(3));

        Assert.Equal("Matomo API error (SitesManager.deleteSite): no access", ex.Message);
    }

    [Fact]
    public void GenerateTokenAuth_falls_back_to_legacy_method_when_app_tokens_are_missing()
    {
        using var host = new LoopbackHost(r => Form(r.Body)["method"] == "UsersManager.createAppSpecificTokenAuth"
            ? (200, "{\"result\":\"error\",\"message\":\"The method 'createAppSpecificTokenAuth' was not found in plugin 'UsersManager'.\"}", Json)
            : (200, "{\"value\":\"legacy-token\"}", Json));

        var token = new MatomoApiClient(host.Url, "t").GenerateTokenAuth("viewer", "pw");

        Assert.Equal("legacy-token", token);
        Assert.Equal("UsersManager.generateTokenAuth", Form(host.Requests.Last().Body)["method"]);
    }
}
