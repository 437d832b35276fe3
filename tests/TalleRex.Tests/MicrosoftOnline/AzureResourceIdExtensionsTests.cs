using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

namespace TalleRex.Tests.MicrosoftOnline;

public class AzureResourceIdExtensionsTests
{
    private const string WorkspaceId =
        "/subscriptions/sub-1/resourcegroups/rg-logs/providers/Microsoft.OperationalInsights/workspaces/ws-main";

    [Fact]
    public void ResourceGroupIsReadWhateverTheSegmentCase()
    {
        Assert.Equal("rg-logs", WorkspaceId.ResourceGroupInId());
    }

    [Fact]
    public void ValueAfterANamedSegmentIsReturned()
    {
        Assert.Equal("ws-main", WorkspaceId.GetValueFromId("workspaces"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("/subscriptions/sub-1")]
    [InlineData("/subscriptions/sub-1/resourceGroups")]
    public void IdWithoutTheSegmentOrItsValueGivesNull(string? resourceId)
    {
        Assert.Null(resourceId.ResourceGroupInId());
    }
}
