using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Tests.MicrosoftOnline;

public class OneDriveShortcutClientTests
{
    // Stands in for login.microsoftonline.com and Graph: token requests get a token; Graph requests
    // are recorded (method, url, body) and answered with a created drive item.
    private sealed class FakeGraphFactory : IHttpClientFactory
    {
        public readonly List<(HttpMethod Method, string Url, string Body)> Sent = new();

        public HttpClient CreateClient(string name) => new(new Handler(this), disposeHandler: true);

        private sealed class Handler(FakeGraphFactory owner) : HttpMessageHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var url = request.RequestUri!.AbsoluteUri;
                string reply;
                if (url.StartsWith("https://login.microsoftonline.com/"))
                {
                    reply = "{\"access_token\":\"t\",\"expires_in\":3600,\"scope\":\"\"}";
                }
                else
                {
                    owner.Sent.Add((request.Method, url, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
                    reply = "{\"id\":\"01SHORTCUT\",\"name\":\"Docs\"}";
                }
                return new HttpResponseMessage(request.Method == HttpMethod.Post ? HttpStatusCode.Created : HttpStatusCode.OK)
                {
                    Content = new StringContent(reply, Encoding.UTF8, "application/json")
                };
            }
        }
    }

    [Fact]
    public void AddShortcut_PostsARemoteItemToTheOneDriveRootAndReturnsItsId()
    {
        var graph = new FakeGraphFactory();
        var client = new GraphRestApiClientUsers(Guid.NewGuid().ToString(), "app", "secret", graph);

        var id = client.AddOneDriveSharepointShortcut("ann@contoso.example", "Docs", "list-1", "site-1", "https://contoso.example/sites/team", "web-1");

        Assert.Equal("01SHORTCUT", id);
        var (method, url, body) = Assert.Single(graph.Sent);
        Assert.Equal(HttpMethod.Post, method);
        Assert.Equal("https://graph.microsoft.com/v1.0/users/ann@contoso.example/drive/root/children", url);
        var json = JObject.Parse(body);
        Assert.Equal("Docs", (string?)json["name"]);
        Assert.Equal("rename", (string?)json["@microsoft.graph.conflictBehavior"]);
        var ids = json["remoteItem"]!["sharepointIds"]!;
        Assert.Equal(("list-1", "root", "site-1", "web-1"),
            ((string?)ids["listId"], (string?)ids["listItemUniqueId"], (string?)ids["siteId"], (string?)ids["webId"]));
    }
}
