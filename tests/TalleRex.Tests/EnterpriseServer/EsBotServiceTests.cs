using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>esBotService reaches the bot service through esBotServiceController.</summary>
public class EsBotServiceTests
{
    [Fact]
    public async Task A_risky_sign_in_is_read_by_the_bot_service()
    {
        var signIn = new RiskySignIn { RequestId = "req" };
        var bot = Recorder<IBotController>.Create(Task.FromResult(signIn));
        var service = new esBotService(bot, null!, null!, null!, null!, null!, null!, null!, null!, null!,
            null!, null!, null!, null!, null!, null!, null!);

        var result = await service.GetRiskySignInAsync(6, "sign-in");

        Assert.Same(signIn, result);
        var call = Assert.Single(((Recorder<IBotController>)(object)bot).Calls);
        Assert.Equal("GetRiskySignIn", call.Name);
        Assert.Equal(new object[] { 6, "sign-in" }, call.Args);
    }
}
