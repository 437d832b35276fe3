using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Tests.MicrosoftOnline;

public class GraphWindowsUpdateRingTests
{
    [Fact]
    public void RingWithOnlyDeferralDays_SendsNoPauseFlags()
    {
        var json = JsonConvert.SerializeObject(new GraphWindowsUpdateRing { QualityUpdatesDeferralPeriodInDays = 7 });

        Assert.Contains("\"qualityUpdatesDeferralPeriodInDays\":7", json);
        Assert.DoesNotContain("Paused", json);
    }
}
