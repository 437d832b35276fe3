using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.MicrosoftOnline;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An activity log alert template sends its levels and statuses as one ';'-joined condition, where
/// "All" stands alone.
/// </summary>
public class MicrosoftOnlineSharedControllerTests
{
	private static async Task<(string Levels, string Statuses)> Send(ActivityLogEventLevelUi[] levels, ActivityLogStatusUi[] statuses)
	{
		var (alerts, calls) = Answering<IAzureAlertsController>();
		var (proxies, proxyAnswers) = Answering<IProxyProvider>();
		proxyAnswers.Values["get_MicrosoftOnline"] = new esMicrosoftOnlineServices(null!, null!, null!, null!, alerts,
			null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!);

		await new MicrosoftOnlineSharedController(proxies, null!, null!).AddOrUpdateAzureActivityLogAlertTemplate(
			new AlertTemplateUi { Levels = levels, Statuses = statuses });

		object?[] args = calls.Calls.Single().Args;
		return ((string)args[12]!, (string)args[13]!);
	}

	[Fact]
	public async Task Levels_and_statuses_are_joined_once_each_and_all_or_none_sends_all()
	{
		Assert.Equal(("Error;Warning", "Failed"), await Send([ActivityLogEventLevelUi.Error, ActivityLogEventLevelUi.Warning, ActivityLogEventLevelUi.Error], [ActivityLogStatusUi.Failed]));
		Assert.Equal(("All", "All"), await Send([ActivityLogEventLevelUi.Critical, ActivityLogEventLevelUi.All], []));
	}
}
