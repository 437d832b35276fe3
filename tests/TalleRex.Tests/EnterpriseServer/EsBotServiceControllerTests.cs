using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Controllers;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>esBotServiceController passes domain checks to the DNS services and the bot's own calls to the bot.</summary>
public class EsBotServiceControllerTests
{
    [Fact]
    public async Task A_spf_check_goes_to_the_mail_auth_service_not_the_bot()
    {
        var answer = new SpfCheckResult();
        var bot = Recorder<IBotController>.Create(null);
        var mailAuth = Recorder<IDomainMailAuthService>.Create(Task.FromResult(answer));
        var controller = new esBotServiceController(bot, null!, null!, null!, null!, null!, null!, null!, null!, mailAuth,
            null!, null!, null!, null!, null!, null!, null!);

        var result = await controller.CheckSpfResult(4, "example.com", "sender");

        Assert.Same(answer, result);
        Assert.Equal(new object[] { 4, "example.com", "sender" }, Assert.Single(((Recorder<IDomainMailAuthService>)(object)mailAuth).Calls).Args);
        Assert.Empty(((Recorder<IBotController>)(object)bot).Calls);
    }
}
