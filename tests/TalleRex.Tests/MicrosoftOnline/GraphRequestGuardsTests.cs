using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

namespace TalleRex.Tests.MicrosoftOnline;

public class GraphRequestGuardsTests
{
    [Fact]
    public void AuditQueryIdSegment_TrimsAndEscapes()
    {
        Assert.Equal("a%2Fb%20c", GraphRequestGuards.AuditQueryIdSegment("  a/b c "));
    }

    [Fact]
    public void AuditQueryIdSegment_RejectsBlankId()
    {
        Assert.Throws<ArgumentException>(() => GraphRequestGuards.AuditQueryIdSegment("  "));
    }

    [Theory]
    [InlineData("https://graph.microsoft.com/beta/security/auditLog/queries/q1/records?$skiptoken=x")]
    [InlineData("https://graph.microsoft.com/beta/security/auditLog/queries('q1')/records")]
    public void IsAuditRecordsPageOf_AcceptsBothPathFormsOfTheQuery(string token)
    {
        Assert.True(GraphRequestGuards.IsAuditRecordsPageOf(token, "q1"));
    }

    [Theory]
    [InlineData("https://graph.microsoft.com.example.org/beta/security/auditLog/queries/q1/records")]
    [InlineData("https://graph.microsoft.com:8443/beta/security/auditLog/queries/q1/records")]
    [InlineData("https://user:pass@graph.microsoft.com/beta/security/auditLog/queries/q1/records")]
    [InlineData("http://graph.microsoft.com/beta/security/auditLog/queries/q1/records")]
    [InlineData("https://graph.microsoft.com/beta/security/auditLog/queries/q2/records")]
    public void IsAuditRecordsPageOf_RejectsTokensThatGoElsewhere(string token)
    {
        Assert.False(GraphRequestGuards.IsAuditRecordsPageOf(token, "q1"));
    }

    [Fact]
    public void ODataString_DoublesQuotes()
    {
        Assert.Equal("'O''Brien'", GraphRequestGuards.ODataString("O'Brien"));
    }
}
