using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A user's sign-in methods: the cloud user is the portal account's user principal name, each kind of
/// method (Windows Hello for Business too) reads as its portal kind, and a phone type goes both ways
/// by name.
/// </summary>
public class EntraAuthMethodsControllerTests
{
	[Fact]
	public async Task Methods_are_asked_by_the_accounts_upn_and_kinds_and_phone_types_map_by_name()
	{
		var fakes = new OrganizationServiceFakes()
			.On("IExchangeServerController.GetAccount", new ExchangeAccount { UserPrincipalName = "ann@contoso.test" })
			.On("GetUserAuthMethods", new AuthMethod[]
			{
				new() { Id = "p", AuthMethodType = AuthMethodType.Phone },
				new() { Id = "w", AuthMethodType = AuthMethodType.Whfb },
			})
			.On("CreatePhoneAuthMethod", new PhoneAuthMethod { Id = "p2", AuthMethodType = AuthMethodType.Phone, PhoneType = AuthPhoneType.Alternate });
		var controller = new EntraAuthMethodsController(fakes.Provider, null!);

		// Account 4 of organization 3 is asked for by its UPN; Whfb is the portal's Windows Hello for Business.
		var methods = await controller.GetUserAuthMethods(3, 4);
		Assert.Equal([3, 4], fakes.ArgsOf("GetAccount"));
		Assert.Equal("ann@contoso.test", fakes.ArgsOf("GetUserAuthMethods")[1]);
		Assert.Equal([AuthMethodTypeUi.Phone, AuthMethodTypeUi.WindowsHelloForBusiness], methods.Select(m => m.AuthMethodType));

		// An office phone is asked as Office, and the alternate phone made reads back as Alternate.
		var phone = await controller.CreatePhoneAuthMethod(3, 4, "+1 555 0100", AuthPhoneTypeUi.Office);
		Assert.Equal([3, "ann@contoso.test", "+1 555 0100", AuthPhoneType.Office], fakes.ArgsOf("CreatePhoneAuthMethod"));
		Assert.Equal(("p2", AuthPhoneTypeUi.Alternate), (phone.Id, phone.PhoneType!.Value));
	}
}
