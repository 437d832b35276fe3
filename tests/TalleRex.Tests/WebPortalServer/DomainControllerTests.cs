using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Saving a domain changes the stored domain field by field: the email security values only when the
/// page sends them, so a form without the password keeps it.
/// </summary>
public class DomainControllerTests
{
	private static DomainInfo Stored() => new()
	{
		DomainId = 4, DomainName = "contoso.com", HostingAllowed = false, EmailSecurity = true, EmailSecurityRouteId = 2,
		EmailSecurityEmail = "old@contoso.com", EmailSecurityAdminContact = "admin", EmailSecurityPassword = "secret",
	};

	[Fact]
	public async Task The_stored_domain_reads_back_with_its_email_security_contact()
	{
		var domain = await new DomainController(new OrganizationServiceFakes().On("GetDomain", Stored()).Provider, null!, null!).GetDomain(4);

		Assert.Equal(("old@contoso.com", "admin"), (domain.EmailSecurityEmail, domain.EmailSecurityAdminContact));
	}

	[Fact]
	public async Task A_domain_saves_over_the_stored_one_keeping_email_security_values_not_sent()
	{
		var fakes = new OrganizationServiceFakes().On("GetDomain", Stored()).On("UpdateDomain", 0);

		await new DomainController(fakes.Provider, null!, null!).UpdateDomain(new DomainUi
		{
			Id = 4, HostingAllowed = true, EmailSecurityRouteId = null, EmailSecurityEmail = "", EmailSecurityAdminContact = "new", EmailSecurityPassword = null,
		});

		var saved = (DomainInfo)fakes.ArgsOf("UpdateDomain")[0];
		Assert.Equal(("contoso.com", true, true), (saved.DomainName, saved.HostingAllowed, saved.EmailSecurity));
		Assert.Equal((2, "old@contoso.com", "new", "secret"),
			(saved.EmailSecurityRouteId, saved.EmailSecurityEmail, saved.EmailSecurityAdminContact, saved.EmailSecurityPassword));

		// An unknown domain or a failed save is an error.
		await Assert.ThrowsAsync<ApiException>(() =>
			new DomainController(new OrganizationServiceFakes().Provider, null!, null!).UpdateDomain(new DomainUi { Id = 4 }));
		var failed = await Assert.ThrowsAsync<ApiException>(() =>
			new DomainController(new OrganizationServiceFakes().On("GetDomain", Stored()).On("UpdateDomain", -601).Provider, null!, null!).UpdateDomain(new DomainUi { Id = 4 }));
		Assert.Equal(-601, Assert.Single(failed.Errors).Code);
	}
}
