using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Exchange journaling rules are the organization's journaling mailboxes: a new one gives its id or,
/// on an error code, is refused; its settings join the account's name and its send connector, and a
/// form without a connector saves no smart hosts and no size limit.
/// </summary>
public class ExchangeJournalingRulesServiceTests
{
	[Fact]
	public async Task Rules_are_journaling_mailboxes_and_a_form_without_connector_saves_none()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAccountsPaged", new ExchangeAccountsPaged { RecordsCount = 1, PageItems = [new ExchangeAccount { AccountId = 5 }] })
			.On("CreateJournalingContact", 77)
			.On("GetAccount", new ExchangeAccount { AccountId = 5, DisplayName = "Archive" })
			.On("GetSendConnector", new ExchangeSendConnector { SmartHosts = ["smtp.archive.test"], MaxMessageSize = 1024 });
		var service = new ExchangeJournalingRulesService(fakes.Provider);

		// Only journaling mailboxes are listed.
		await service.GetJournalingRulesPaged(4, new TableSearchPagedFilter { PageSize = 10 });
		Assert.Equal(((int)ExchangeAccountType.JournalingMailbox).ToString(), fakes.ArgsOf("GetAccountsPaged")[1]);

		// A new rule answers with its id; an error code is refused.
		Assert.Equal(77, await service.CreateJournaligRule(4, "Archive"));
		fakes.On("CreateJournalingContact", -2700);
		await Assert.ThrowsAsync<ApiException>(() => service.CreateJournaligRule(4, "Archive"));

		// The settings: the account's name with its connector.
		var settings = await service.GetJournaligRuleSettings(4, 5);
		Assert.Equal(("Archive", "smtp.archive.test", 1024L), (settings.DisplayName, Assert.Single(settings.SendConnector.SmartHosts), settings.SendConnector.MaxMessageSize));

		// No connector in the form: no smart hosts and no size limit.
		await service.UpdateJournalingRuleSettings(4, 5, new ExchangeJournalingRuleUi { DisplayName = "Archive" });
		var saved = fakes.ArgsOf("SetSendConnector");
		Assert.Equal((Array.Empty<string>(), 0L), ((string[])saved[2], (long)saved[3]));
	}
}
