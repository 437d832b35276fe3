using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A journaling rule's outbound connector keeps the identity it has (or takes the rule's name when
/// there is none) and takes the smart hosts and TLS level from the form.
/// </summary>
public class ExchangeOnlineJournalingRuleServiceTests
{
	private static async Task<ExchangeOnlineOutboundConnector> Saved(ExchangeOnlineOutboundConnector? current, ExchangeOnlineJournalingRuleEditUi rule)
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetOutboundConnector"] = _ => current!;
		await new ExchangeOnlineJournalingRuleService(fakes.Provider).Update(1, rule);
		return (ExchangeOnlineOutboundConnector)fakes.ArgsOf("SetOutboundConnector")[1];
	}

	[Fact]
	public async Task The_connector_keeps_its_identity_and_sends_the_form_hosts_and_tls_level_and_none_is_refused()
	{
		var kept = await Saved(new ExchangeOnlineOutboundConnector { Identity = "id-1", Name = "Stored", SmartHosts = ["old.example.com"] },
			new ExchangeOnlineJournalingRuleEditUi { Name = "Rule", SmartHosts = ["new.example.com"], TlsAuthEnabled = true, TlsAuthLevel = TlsAuthLevelUi.CertificateValidation });
		Assert.Equal(("id-1", "Stored"), (kept.Identity, kept.Name));
		Assert.Equal(["new.example.com"], kept.SmartHosts);
		Assert.Equal("CertificateValidation", kept.TlsSettings);

		// No connector yet: it is named after the rule; TLS off sends no level.
		var made = await Saved(null, new ExchangeOnlineJournalingRuleEditUi { Name = "Rule", TlsAuthEnabled = false, TlsAuthLevel = TlsAuthLevelUi.CertificateValidation });
		Assert.Equal(("Rule", "Rule"), (made.Identity, made.Name));
		Assert.Null(made.TlsSettings);

		// TLS on with no level is refused.
		await Assert.ThrowsAsync<ArgumentException>(() => Saved(null, new ExchangeOnlineJournalingRuleEditUi { Name = "Rule", TlsAuthEnabled = true, TlsAuthLevel = TlsAuthLevelUi.None }));
	}
}
