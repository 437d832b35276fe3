using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// E-mail routes: the stored password is kept only for an existing route that asks for it, and then
/// no password is sent; a route in use is refused as a warning and any other failure as an error.
/// </summary>
public class EmailRoutesControllerTests
{
	private static async Task<(bool Keep, string? Password)> Save(int id, bool useExisting)
	{
		var fakes = new OrganizationServiceFakes().On("SetEmailSecurityRoute", 12);
		await new EmailRoutesController(fakes.Provider, null!).SaveEmailRoute(new EmailRouteUi { Id = id, UseExistingAuthPassword = useExisting, AuthPassword = "typed" });
		var route = (EmailSecurityRoute)fakes.ArgsOf("SetEmailSecurityRoute")[0];
		return (route.UseExistingAuthPassword, route.AuthPassword);
	}

	private static async Task<ApiErrorSeverity?> Delete(EmailSecurityStatus status)
	{
		var fakes = new OrganizationServiceFakes().On("DeleteEmailSecurityRoute", new EmailSecurityResult { Status = status, Result = "policy" });
		try
		{
			await new EmailRoutesController(fakes.Provider, null!).DeleteEmailRoute(3);
			return null;
		}
		catch (ApiException e)
		{
			return Assert.Single(e.Errors).Severity;
		}
	}

	[Fact]
	public async Task The_stored_password_is_kept_only_for_an_existing_route_and_a_route_in_use_is_a_warning()
	{
		Assert.Equal((true, null), await Save(4, useExisting: true));
		Assert.Equal((false, "typed"), await Save(4, useExisting: false));
		// A new route has no stored password to keep.
		Assert.Equal((false, "typed"), await Save(0, useExisting: true));

		// A failure told by the returned id is thrown.
		var failing = new OrganizationServiceFakes().On("SetEmailSecurityRoute", -700);
		await Assert.ThrowsAsync<ApiException>(() => new EmailRoutesController(failing.Provider, null!).SaveEmailRoute(new EmailRouteUi()));

		Assert.Null(await Delete(EmailSecurityStatus.Success));
		Assert.Equal(ApiErrorSeverity.Warning, await Delete(EmailSecurityStatus.InUse));
		Assert.Equal(ApiErrorSeverity.Error, await Delete((EmailSecurityStatus)2));
	}
}
