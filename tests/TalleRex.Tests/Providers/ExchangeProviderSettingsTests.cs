using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.Providers;

/// <summary>
/// The settings every provider reads (Exchange's PowerShellUrl, ADReplicationWaitSeconds,
/// HyperV's HighlyAvailable...) arrive as "Name=Value" strings.
/// </summary>
public class ExchangeProviderSettingsTests
{
    [Fact]
    public void Settings_SplitOnFirstEquals_AndMissingNamesAreNull()
    {
        var settings = new ServiceProviderSettings(new[]
        {
            "PowerShellUrl=https://exchange.example/powershell?a=b",
            "ProviderType=TalleRex.Providers.HostedSolution.ExchangeSE, TalleRex.Providers.HostedSolution",
            "ServiceID=12"
        });

        Assert.Equal("https://exchange.example/powershell?a=b", settings["powershellurl"]);
        Assert.Null(settings["Cluster"]);
        Assert.Equal(12, settings.ServiceID);
    }

    [Fact]
    public void GetIntAndGetBool_FallBackWhenValueIsMissingOrMalformed()
    {
        var settings = new ServiceProviderSettings(new[] { "ADReplicationWaitSeconds=soon", "HighlyAvailable=True" });

        Assert.Equal(0, settings.GetInt("ADReplicationWaitSeconds"));
        Assert.True(settings.GetBool("HighlyAvailable"));
        Assert.False(settings.GetBool("Missing"));
    }
}
