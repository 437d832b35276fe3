using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The Azure alert template form (053, Shared/AzureAlertTemplates): the tenants offered are the well-formed
/// "id|name" entries, named by all that follows the first bar; and the alert conditions show only to an administrator
/// working on their own account.</summary>
public class TemplateFormTests
{
	[Theory]
	[InlineData(7, true)]
	[InlineData(8, false)]
	public async Task Conditions_ShowOnlyToAnAdministratorOnTheirOwnAccount(int formUserId, bool conditionsShown)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser
		{
			IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator, UserId = 7, EffectiveUserId = 7,
		})).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetAzureTenants) => Task.FromResult(new[] { "42|Prod|EU", "x|Broken", "" }),
			nameof(IMicrosoftOnlineSharedController.GetAllAzureResourcesTypesOfTenants) => Task.FromResult(Array.Empty<string>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = context.Render<TemplateForm>(p => p.Add(x => x.UserId, formUserId));
		await cut.InvokeAsync(() => cut.Instance.Open(0));

		cut.WaitForAssertion(() => Assert.Contains("Prod|EU", cut.Markup));
		Assert.DoesNotContain("Broken", cut.Markup);
		Assert.Equal(conditionsShown, cut.Markup.Contains("ActivityLogConditions"));
	}
}
