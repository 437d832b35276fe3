using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Server.Controllers.Mail;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// DKIM signing of a mail domain is turned on only for a domain of the package, after its selector's
/// TXT record is published; a mail list keeps its stored passwords when asked to.
/// </summary>
public class MailControllerTests
{
	private static OrganizationServiceFakes Server(bool dkimOn, string cert) => new OrganizationServiceFakes()
		.On("GetDomains", new List<DomainInfo> { new() { DomainId = 8, DomainName = "contoso.com" } })
		.On("GetMailDomain", new MailDomain { Name = "contoso.com", EnableDKIM = dkimOn })
		.On("GenerateDKIMCert", cert);

	[Fact]
	public async Task Dkim_is_published_then_enabled_only_when_off_and_well_formed_and_lists_keep_stored_passwords()
	{
		var fakes = Server(false, "sel|-|v=DKIM1; p=AB");
		await new MailController(fakes.Provider, null!).EnableDkimSigning(1, 2);

		// The selector's TXT record carries the key, then signing is turned on.
		var record = fakes.ArgsOf("AddDnsZoneRecord");
		Assert.Equal((8, "sel._domainKey", DnsRecordType.TXT, "v=DKIM1; p=AB"), ((int)record[0], (string)record[1], (DnsRecordType)record[2], (string)record[3]));
		Assert.Equal(["AddDnsZoneRecord", "EnableDKIMSigning"], fakes.Calls.Select(c => c.Name).Where(n => n is "AddDnsZoneRecord" or "EnableDKIMSigning"));

		// A malformed key or signing already on changes nothing.
		foreach (var idle in new[] { Server(false, "no-separator"), Server(true, "sel|-|v=DKIM1") })
		{
			await new MailController(idle.Provider, null!).EnableDkimSigning(1, 2);
			Assert.DoesNotContain(idle.Calls, c => c.Name is "AddDnsZoneRecord" or "EnableDKIMSigning");
		}

		// A list asking to keep its passwords sends no password, and no command password once it exists.
		var mail = new OrganizationServiceFakes();
		var controller = new MailController(mail.Provider, null!);
		await controller.UpdateMailList(new MailListUi { Id = 5, Password = "typed", CommandPassword = "typed-cmd" });
		var kept = (MailList)mail.ArgsOf("UpdateMailList")[0];
		Assert.Equal(("", null, true), (kept.Password, kept.CommandPassword, kept.UseExistingCommandPassword));

		// A list not stored yet has no command password to keep.
		mail.Calls.Clear();
		await controller.UpdateMailList(new MailListUi { Id = 0, UseExistingPassword = false, Password = "pw", CommandPassword = "cmd" });
		var fresh = (MailList)mail.ArgsOf("UpdateMailList")[0];
		Assert.Equal(("pw", "cmd", false), (fresh.Password, fresh.CommandPassword, fresh.UseExistingCommandPassword));
	}
}
