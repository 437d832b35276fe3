using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 users import of the active users page (part 065): while an import is pending the
/// import button is disabled beside a cancel button, and a cancelled import lets a new one start.</summary>
public class O365UsersImportTests
{
	[Fact]
	public async Task CancellingAPendingImport_EnablesTheImportButtonAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365Settings)
			? Task.FromResult(new OrganizationO365SettingsUi { TenantId = Guid.NewGuid(), AADUsersImportPending = true })
			: throw new InvalidOperationException(name)).Controller);
		var (import, fake) = ControllerFake.Create<IO365UsersImportController>((name, _) => name switch
		{
			nameof(IO365UsersImportController.ClearAADUsersImportPending) => Task.CompletedTask,
			nameof(IO365UsersImportController.GetO365UsersForImport) => Task.FromResult(Array.Empty<ExchangeAccountUi>()),
			nameof(IO365UsersImportController.GetAlternateEmailsForAllUsers) => Task.FromResult(new Dictionary<string, string>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(import);

		var cut = context.Render<O365UsersImport>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2));
		var importButton = () => cut.FindAll("button").Single(b => b.TextContent.Trim() == "ImportAADUsers");
		cut.WaitForAssertion(() => Assert.True(importButton().HasAttribute("disabled")));

		await cut.FindAll("button").Single(b => b.TextContent.Trim() == "CancelImportAADUsersPending").ClickAsync(new());

		Assert.Equal([4], fake.Calls.Single(c => c.Name == nameof(IO365UsersImportController.ClearAADUsersImportPending)).Args);
		Assert.False(importButton().HasAttribute("disabled"));
		Assert.Empty(cut.FindAll("button").Where(b => b.TextContent.Trim() == "CancelImportAADUsersPending"));
	}
}
