using System.Net;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;

namespace TalleRex.Tests.MicrosoftOnline;

public class EmailThreatSubmissionFlowTests
{
    private const string Graph = "https://graph.test/v1.0";
    private const string Beta = "https://graph.test/beta";
    private const string UserId = "0123456789abcdef0123";
    private const string MessageId = "AAMkAGI2TAAA0123456789";

    /// <summary>Answers Graph reads from a script and records the posts.</summary>
    private sealed class ScriptedGraph : IGraphJsonTransport
    {
        public Func<string, JObject> OnGet = _ => new JObject { ["value"] = new JArray() };
        public Func<string, JObject, JObject> OnPost = (_, _) => new JObject();
        public readonly List<(string Url, JObject Body)> Posts = new();

        public JObject Get(string url) => OnGet(url);

        public JObject Post(string url, JObject body)
        {
            Posts.Add((url, body));
            return OnPost(url, body);
        }
    }

    private static EmailThreatSubmissionRequest Request(string messageId = "abc@host.example") =>
        new() { Mailbox = " user@contoso.example ", Category = "phishing", InternetMessageId = messageId };

    private static JObject Values(params JObject[] items) => new() { ["value"] = new JArray(items) };

    [Fact]
    public void Submit_ReportsTheNewestCopyOfTheMessage()
    {
        var graph = new ScriptedGraph
        {
            OnGet = url => url.Contains("/messages?")
                ? Values(
                    new JObject { ["id"] = "OLDER" + MessageId, ["receivedDateTime"] = "2026-01-01T00:00:00Z" },
                    new JObject { ["id"] = MessageId, ["subject"] = "Invoice", ["receivedDateTime"] = "2026-02-01T08:00:00Z",
                        ["from"] = new JObject { ["emailAddress"] = new JObject { ["address"] = "x@evil.example" } } })
                : Values(new JObject { ["id"] = UserId }),
            OnPost = (_, _) => new JObject { ["id"] = "sub-1", ["status"] = "running" }
        };

        var outcome = new EmailThreatSubmissionFlow(graph, Graph, Beta).Submit(Request());

        Assert.True(outcome.Submitted);
        Assert.Equal(2, outcome.MatchingMessages);
        Assert.Equal("Invoice", outcome.Subject);
        Assert.Equal("x@evil.example", outcome.Sender);
        Assert.Equal((int)HttpStatusCode.Created, outcome.StatusCode);
        var (url, body) = Assert.Single(graph.Posts);
        Assert.Equal(Beta + "/security/threatSubmission/emailThreats", url);
        Assert.Equal("user@contoso.example", (string)body["recipientEmailAddress"]);
        Assert.Equal($"{Beta}/users/{UserId}/messages/{MessageId}", (string)body["messageUrl"]);
    }

    [Fact]
    public void Submit_TwoUsersWithTheAddress_ReportsNothing()
    {
        var graph = new ScriptedGraph { OnGet = _ => Values(new JObject { ["id"] = UserId }, new JObject { ["id"] = UserId + "2" }) };

        var outcome = new EmailThreatSubmissionFlow(graph, Graph, Beta).Submit(Request());

        Assert.False(outcome.Submitted);
        Assert.Contains("ambiguous", outcome.Error);
        Assert.Empty(graph.Posts);
    }

    [Fact]
    public void Submit_ForbiddenRead_NamesTheMissingReadPermission()
    {
        var graph = new ScriptedGraph { OnGet = _ => throw new HttpRequestException("denied", null, HttpStatusCode.Forbidden) };

        var outcome = new EmailThreatSubmissionFlow(graph, Graph, Beta).Submit(Request());

        Assert.True(outcome.PermissionMissing);
        Assert.Equal(403, outcome.StatusCode);
        Assert.StartsWith("Reading the mailbox was refused", outcome.Error);
        Assert.Contains("User.Read.All", outcome.Error);
    }

    [Theory]
    [InlineData("abc@host", "<abc@host>")]
    [InlineData("<abc@host>", "<abc@host>")]
    [InlineData("a b@host", null)]
    [InlineData("  ", null)]
    public void NormalizeMessageId_AddsBracketsOrRejects(string raw, string? expected)
    {
        Assert.Equal(expected, EmailThreatSubmissionFlow.NormalizeMessageId(raw));
    }

    [Fact]
    public void Validate_RejectsAnUnknownCategory()
    {
        var error = EmailThreatSubmissionFlow.Validate(new EmailThreatSubmissionRequest
            { Mailbox = "u@contoso.example", Category = "malware", InternetMessageId = "<a@b>" }, out _);

        Assert.Equal("The category must be notJunk, spam or phishing.", error);
    }
}
