using TalleRex.Core.Providers.MicrosoftOnline;

namespace TalleRex.Tests.MicrosoftOnline;

public class AzureSubscriptionScopeTests
{
    private static readonly string[] Owned = ["sub-primary", "Sub-Second"];

    [Fact]
    public void NoRequestTakesThePrimarySubscription()
    {
        Assert.Equal("sub-primary", AzureSubscriptionScope.Resolve(Owned, null));
    }

    [Fact]
    public void RequestedSubscriptionIsMatchedWithoutCase()
    {
        Assert.Equal("Sub-Second", AzureSubscriptionScope.Resolve(Owned, "sub-second"));
    }

    [Fact]
    public void SubscriptionOutsideTheOrganizationIsRefused()
    {
        Assert.Throws<ArgumentException>(() => AzureSubscriptionScope.Resolve(Owned, "sub-of-someone-else"));
    }
}
