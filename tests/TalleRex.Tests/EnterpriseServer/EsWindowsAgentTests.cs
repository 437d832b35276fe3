using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Telemetry;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esWindowsAgent reaches the service that each call belongs to through esWindowsAgentController.
/// </summary>
public class EsWindowsAgentTests
{
    private static esWindowsAgent Agent(IWindowsAgentController agent, IRemoteAdController remoteAd, ITelemetryHubTokenService tokens) =>
        new(agent, null!, remoteAd, new SecurityContext(), null!, tokens, null!, null!);

    [Fact]
    public async Task Device_users_come_back_as_an_array_of_the_agent_services_list()
    {
        var user = new DeviceUserInfo();
        var agent = Recorder<IWindowsAgentController>.Create(new List<DeviceUserInfo> { user });

        var result = await Agent(agent, null!, null!).GetDeviceUsersAsync(3, 8);

        Assert.Same(user, Assert.Single(result));
        Assert.Equal(new object[] { 3, 8 }, Assert.Single(((Recorder<IWindowsAgentController>)(object)agent).Calls).Args);
    }

    [Fact]
    public async Task Remote_ad_import_goes_to_the_remote_ad_service_with_the_ids_as_a_list()
    {
        var agent = Recorder<IWindowsAgentController>.Create(null);
        var remoteAd = Recorder<IRemoteAdController>.Create(null);

        await Agent(agent, remoteAd, null!).ImportRemoteAdUsersAsync(4, new[] { 10, 11 }, true);

        var call = Assert.Single(((Recorder<IRemoteAdController>)(object)remoteAd).Calls);
        Assert.Equal("ImportRemoteAdUsers", call.Name);
        Assert.Equal(new List<int> { 10, 11 }, call.Args[1]);
        Assert.Empty(((Recorder<IWindowsAgentController>)(object)agent).Calls);
    }

    [Fact]
    public async Task Telemetry_hub_token_is_issued_by_the_token_service()
    {
        var token = new TelemetryHubTokenResult { Token = "t" };
        var tokens = Recorder<ITelemetryHubTokenService>.Create(token);

        var result = await Agent(Recorder<IWindowsAgentController>.Create(null), null!, tokens).GetTelemetryHubTokenAsync(5, "viewer");

        Assert.Same(token, result);
        Assert.Equal(new object[] { 5, "viewer" }, Assert.Single(((Recorder<ITelemetryHubTokenService>)(object)tokens).Calls).Args);
    }
}
