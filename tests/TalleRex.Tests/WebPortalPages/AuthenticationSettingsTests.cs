using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The authentication settings of the Azure security page (part 004): the modern-authentication switch is
/// asked for and shown only for a space with Exchange Online, and then carries the tenant's value.</summary>
public class AuthenticationSettingsTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task ModernAuthenticationShowsOnlyWithExchangeOnline(bool exchangeOnline)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) =>
			name == nameof(IOrganizationSharedController.GetOrganizationGlobalAdministratorUsers)
				? Task.FromResult(new[] { new ExchangeAccountRow { AzureObjectId = "obj-1", DisplayName = "Ann" } })
				: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineSharedController>((name, args) =>
			name == nameof(IExchangeOnlineSharedController.IsExchangeOnlineExists) && (int)args[0]! == 2 ? Task.FromResult(exchangeOnline) : throw new InvalidOperationException(name)).Controller);
		var (security, fake) = ControllerFake.Create<IAzureSecuritySettingsController>((name, args) =>
			name == nameof(IAzureSecuritySettingsController.IsOrganizationModernAuthenticationEnabled) && (int)args[0]! == 7 ? Task.FromResult(true) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(security);
		var model = new AzureSecuritySettingsUi();

		var cut = context.Render<AuthenticationSettings>(p => p.Add(x => x.Model, model).Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 7).Add(x => x.UserId, 3));

		cut.WaitForAssertion(() => cut.Find("fieldset"));
		Assert.Equal(exchangeOnline, model.EmsSettingsO365ModernAuthenticationVisible);
		Assert.Equal(exchangeOnline, model.EmsSettingsEnableO365ModernAuthentication);
		Assert.Equal(exchangeOnline ? 1 : 0, fake.Calls.Count);
		var boxes = cut.FindAll("input[type=checkbox]");
		Assert.Equal(exchangeOnline ? 2 : 1, boxes.Count);
		Assert.Equal(exchangeOnline, boxes.Last().HasAttribute("checked") && boxes.Count == 2);
	}
}
