using System.Net;
using Microsoft.Kiota.Abstractions;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

namespace TalleRex.Tests.MicrosoftOnline;

public class AnalyzedEmailsClientTests
{
    // The HTTP leg is the client's own virtual Send; these replies stand in for Graph.
    private sealed class FakeGraph : MicrosoftGraphApiClientAnalyzedEmails
    {
        public readonly Queue<(HttpStatusCode, string, string)> Replies = new();
        public readonly List<(Method Method, string Url, string Body)> Sent = new();
        public FakeGraph() : base("client", "secret", "00000000-0000-0000-0000-000000000001") { }

        protected override (HttpStatusCode Status, string Body, string LocationHeader) Send(Method method, string url, string jsonBody)
        {
            Sent.Add((method, url, jsonBody));
            return Replies.Dequeue();
        }
    }

    private const string MessageId = "6f1c2a0e-3b4d-4e5f-8a9b-0c1d2e3f4a5b";

    private static EmailRemediationRequest Request() => new()
    {
        DisplayName = "Remove phish",
        Severity = "high",
        Action = "softDelete",
        Items = { new EmailRemediationItem { NetworkMessageId = MessageId, RecipientEmailAddress = " user@contoso.example " } }
    };

    [Fact]
    public void GetAnalyzedEmails_FollowsNextLinkAndMapsRecords()
    {
        var graph = new FakeGraph();
        graph.Replies.Enqueue((HttpStatusCode.OK,
            "{\"value\":[{\"id\":\"a1\",\"subject\":\"Hi\",\"senderDetail\":{\"fromAddress\":\"x@fabrikam.example\"},\"urls\":[{\"url\":\"https://u.example\",\"clickCount\":2}]}],\"@odata.nextLink\":\"https://graph.microsoft.com/next\"}", null));
        graph.Replies.Enqueue((HttpStatusCode.OK, "{\"value\":[{\"id\":\"a2\"}]}", null));

        var result = graph.GetAnalyzedEmails(MessageId, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow);

        Assert.True(result.Available);
        Assert.Equal(new[] { "a1", "a2" }, result.Emails.Select(e => e.Id));
        Assert.Equal("x@fabrikam.example", result.Emails[0].SenderFromAddress);
        Assert.Equal(1, result.Emails[0].UrlCount);
        Assert.Equal(2, result.Emails[0].Urls[0].ClickCount);
        Assert.Contains("networkMessageId%20eq%20%27" + MessageId + "%27", graph.Sent[0].Url);
        Assert.Equal("https://graph.microsoft.com/next", graph.Sent[1].Url);
    }

    [Fact]
    public void GetAnalyzedEmails_RefusesANonGuidIdWithoutCallingGraph()
    {
        var graph = new FakeGraph();

        var result = graph.GetAnalyzedEmails("x' or 1 eq 1", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow);

        Assert.False(result.Available);
        Assert.NotNull(result.Error);
        Assert.Empty(graph.Sent);
    }

    [Fact]
    public void GetAnalyzedEmails_ForbiddenIsReportedAsMissingPermission()
    {
        var graph = new FakeGraph();
        graph.Replies.Enqueue((HttpStatusCode.Forbidden, "{}", null));

        var result = graph.GetAnalyzedEmails(MessageId, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow);

        Assert.False(result.Available);
        Assert.True(result.PermissionMissing);
        Assert.Contains("SecurityAnalyzedMessage.Read.All", result.Error);
    }

    [Fact]
    public void Remediate_AcceptedReturnsTheActionCenterLinkAndSendsTrimmedPairs()
    {
        var graph = new FakeGraph();
        graph.Replies.Enqueue((HttpStatusCode.Accepted, "", "https://security.microsoft.com/action/1"));

        var outcome = graph.Remediate(Request());

        Assert.True(outcome.Accepted);
        Assert.Equal(202, outcome.StatusCode);
        Assert.Equal("https://security.microsoft.com/action/1", outcome.ActionCenterLink);
        Assert.Equal(Method.POST, graph.Sent[0].Method);
        Assert.Contains("\"recipientEmailAddress\":\"user@contoso.example\"", graph.Sent[0].Body);
    }

    [Theory]
    [InlineData("hardDelete", "high", "Remove phish", MessageId, "user@contoso.example")]
    [InlineData("softDelete", "critical", "Remove phish", MessageId, "user@contoso.example")]
    [InlineData("softDelete", "high", " ", MessageId, "user@contoso.example")]
    [InlineData("softDelete", "high", "Remove phish", "not-a-guid", "user@contoso.example")]
    [InlineData("softDelete", "high", "Remove phish", MessageId, "@contoso.example")]
    public void Remediate_InvalidRequestIsRefusedBeforeGraph(string action, string severity, string name, string messageId, string recipient)
    {
        var graph = new FakeGraph();
        var request = Request();
        request.Action = action;
        request.Severity = severity;
        request.DisplayName = name;
        request.Items[0] = new EmailRemediationItem { NetworkMessageId = messageId, RecipientEmailAddress = recipient };

        var outcome = graph.Remediate(request);

        Assert.False(outcome.Accepted);
        Assert.NotNull(outcome.Error);
        Assert.Empty(graph.Sent);
    }
}
