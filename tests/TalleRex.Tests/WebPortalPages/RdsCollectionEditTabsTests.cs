using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS collection editor (063) with its client settings, users and sessions tabs: the editor titles the tab with
/// the collection's name, the client settings tab saves the collection's settings, the users tab lists the collection's
/// users, the sessions tab its users' sessions; a failed save of the client settings or user experience tab shows an error
/// and leaves the tab usable.</summary>
public class RdsCollectionEditTabsTests
{
	private static BunitContext NewContext(out ControllerFake collections)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		(var controller, collections) = ControllerFake.Create<IRdsCollectionController>((name, _) => name switch
		{
			nameof(IRdsCollectionController.GetRdsCollection) => Task.FromResult(new RdsCollectionUi { Id = 4, DisplayName = "Office apps" }),
			nameof(IRdsCollectionController.GetRdsCollectionUsers) => Task.FromResult(new[] { new OrganizationUserUi { AccountId = 11, DisplayName = "Ann Smith" } }),
			nameof(IRdsCollectionController.GetOrganizationUsersSimple) => Task.FromResult(Array.Empty<OrganizationUserUi>()),
			nameof(IRdsCollectionController.GetQuotaInformation) => Task.FromResult(new QuotaStatsUi()),
			nameof(IRdsCollectionController.GetAllRdsAccountIds) => Task.FromResult(new[] { 11 }),
			nameof(IRdsCollectionController.GetRdsCollectionUserSessions) => Task.FromResult(new[] { new RdsUserSessionUi { UserName = "ann", HostServer = "rdsh01.corp.test", SessionState = "Active", UnifiedSessionId = "3" } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		return context;
	}

	// Goes to the tab's address once the test's services are in (they can't change after the first one is read).
	private static void Open(BunitContext context) =>
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=3&packageId=2&collectionId=4&accountId=7");

	[Fact]
	public async Task TheClientSettingsTab_SavesTheCollectionsSettings()
	{
		await using var context = NewContext(out _);
		var settings = new EditCollectionClientSettingsUi { CollectionId = 4, OrgItemId = 3 };
		settings.CustomSettings[RdpSettingCodeUi.EnableMouseJiggle] = new RdsCollectionCustomSettingUi { Code = RdpSettingCodeUi.EnableMouseJiggle, Value = "1" };
		var (controller, fake) = ControllerFake.Create<IRdsSettingsController>((name, _) => name switch
		{
			nameof(IRdsSettingsController.GetCollectionClientSettings) => Task.FromResult(settings),
			nameof(IRdsSettingsController.UpdateCollectionClientSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		Open(context);

		var cut = context.Render<ClientSettingsTab>();

		cut.WaitForAssertion(() => Assert.Contains("Office apps", cut.Markup));
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll("form input[type=checkbox]")));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRdsSettingsController.UpdateCollectionClientSettings)));
		Assert.Same(settings, fake.Calls.First(c => c.Name == nameof(IRdsSettingsController.UpdateCollectionClientSettings)).Args[0]);
	}

	[Fact]
	public async Task AFailedClientSettingsSave_ShowsAnErrorAndTheTabStaysUsable()
	{
		await using var context = NewContext(out _);
		var (controller, fake) = ControllerFake.Create<IRdsSettingsController>((name, _) => name switch
		{
			nameof(IRdsSettingsController.GetCollectionClientSettings) => Task.FromResult(new EditCollectionClientSettingsUi { CollectionId = 4, OrgItemId = 3 }),
			nameof(IRdsSettingsController.UpdateCollectionClientSettings) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		Open(context);

		var cut = context.Render<ClientSettingsTab>();
		cut.WaitForAssertion(() => Assert.Contains("Office apps", cut.Markup));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.Single(fake.Calls, c => c.Name == nameof(IRdsSettingsController.UpdateCollectionClientSettings));
		cut.WaitForAssertion(() => Assert.All(cut.FindAll("form button[type=submit]"), b => Assert.False(b.HasAttribute("disabled"))));
	}

	[Fact]
	public async Task AFailedUserExperienceSave_ShowsAnErrorAndTheTabStaysUsable()
	{
		await using var context = NewContext(out _);
		var (controller, fake) = ControllerFake.Create<IRdsSettingsController>((name, _) => name switch
		{
			nameof(IRdsSettingsController.GetUserExperienceSettings) => Task.FromResult(new EditCollectionUserExperienceUi()),
			nameof(IRdsSettingsController.UpdateUserExperienceSettings) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		Open(context);

		var cut = context.Render<UserExperienceTab>();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRdsSettingsController.GetUserExperienceSettings)));
		cut.WaitForAssertion(() => cut.Find("form"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.Single(fake.Calls, c => c.Name == nameof(IRdsSettingsController.UpdateUserExperienceSettings));
		cut.WaitForAssertion(() => Assert.All(cut.FindAll("form button[type=submit]"), b => Assert.False(b.HasAttribute("disabled"))));
	}

	[Fact]
	public async Task TheUsersTab_ListsTheCollectionsUsers()
	{
		await using var context = NewContext(out var collections);
		Open(context);

		var cut = context.Render<UsersTab>();

		cut.WaitForAssertion(() => Assert.Contains("Ann Smith", cut.Markup));
		Assert.Equal(4, collections.Calls.First(c => c.Name == nameof(IRdsCollectionController.GetRdsCollectionUsers)).Args[0]);
	}

	[Fact]
	public async Task TheSessionsTab_ListsTheCollectionsSessions()
	{
		await using var context = NewContext(out var collections);
		Open(context);

		var cut = context.Render<SessionsTab>();

		cut.WaitForAssertion(() => Assert.Contains("rdsh01.corp.test", cut.Markup));
		Assert.Contains("rss-status--success", cut.Markup);
		Assert.Equal(4, collections.Calls.First(c => c.Name == nameof(IRdsCollectionController.GetRdsCollectionUserSessions)).Args[0]);

		// The editor's other nine tabs link to the pages that answer at those addresses.
		var routes = typeof(SessionsTab).Assembly.GetTypes()
			.SelectMany(t => t.GetCustomAttributes(typeof(Microsoft.AspNetCore.Components.RouteAttribute), false))
			.Select(r => ((Microsoft.AspNetCore.Components.RouteAttribute)r).Template.TrimStart('/'));
		var links = cut.FindAll(".rds-coll-tabs-desktop a[href]").Select(a => a.GetAttribute("href")!.Split('?')[0]).ToList();
		Assert.Equal(9, links.Count);
		Assert.All(links, link => Assert.Contains(link, routes));
		// Its exit (and the organization menu's item) goes back to the collections list.
		Assert.Contains(TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_RdsCollections,
			packageId: 2, orgItemId: 4).Split('?')[0].TrimStart('/'), routes);
	}
}
