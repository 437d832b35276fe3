using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Tests.MicrosoftOnline;

public class DefenderSecurityReadClientTests
{
    // No HTTP client factory: a read that got past the allow-list would fail on the token request,
    // not with the ArgumentException naming the path.
    private static readonly DefenderSecurityReadClient Client = new("tenant", "app", "secret", null);

    [Fact]
    public async Task GetGraphAsync_RejectsAReadOutsideTheSecurityNamespace()
    {
        var ex = await Assert.ThrowsAsync<ArgumentException>(() => Client.GetGraphAsync("users?$select=id"));
        Assert.Contains("users?$select=id", ex.Message);
    }

    [Fact]
    public async Task GetEndpointAsync_RejectsAPathThatClimbsOutOfTheApi()
    {
        await Assert.ThrowsAsync<ArgumentException>(() => Client.GetEndpointAsync("machines/../../other"));
    }
}
