using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Tests.WebPortalClient;
using SiteEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new SharePoint site collection page (part 069): it opens on the default collection that the controller
/// returns, the tenant's address fixed before the name typed, with the owners offered; the collection created carries
/// the full address.</summary>
public class SharePointSiteCollectionEditTests
{
	[Fact]
	public async Task A_new_site_collection_is_created_at_the_tenants_address_with_the_name_typed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		var (sites, fake) = ControllerFake.Create<ISharePointOnlineController>((name, _) => name switch
		{
			nameof(ISharePointOnlineController.GetOwnersDataSource) => Task.FromResult(new[] { new DropDownItem { Value = "ann@contoso.com", Text = "Ann Lee" } }),
			nameof(ISharePointOnlineController.GetSupportedLanguages) => Task.FromResult(new[] { new IntKeyValueUi { Key = 1033, Value = "English" } }),
			nameof(ISharePointOnlineController.GetDefaultCollection) => Task.FromResult(new SharePointOnlineSiteUi { Name = "https://contoso.sharepoint.com/sites/", PackageId = 2, OrganizationId = 3 }),
			nameof(ISharePointOnlineController.CreateSiteCollection) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(sites);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/share-point-online/sites/edit?orgItemId=3&packageId=2");

		var cut = context.Render<SiteEdit>();

		cut.WaitForAssertion(() => Assert.Equal("https://contoso.sharepoint.com/sites/", cut.Find(".input-group-text").TextContent));
		Assert.Contains("Ann Lee", cut.Markup);
		cut.Find(".input-group input").Change("sales");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ISharePointOnlineController.CreateSiteCollection)));
		var created = (SharePointOnlineSiteUi)fake.Calls.Single(c => c.Name == nameof(ISharePointOnlineController.CreateSiteCollection)).Args[1]!;
		Assert.Equal(("https://contoso.sharepoint.com/sites/sales", 1033), (created.Name, created.LocaleId));
	}

	[Fact]
	public async Task AStorageLimitAboveTheIntRange_IsNotSavedAsAWrappedQuota()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		var (sites, fake) = ControllerFake.Create<ISharePointOnlineController>((name, _) => name switch
		{
			nameof(ISharePointOnlineController.GetSiteCollection) => Task.FromResult(new SharePointOnlineSiteUi { Name = "https://contoso.sharepoint.com/sites/sales", Url = "https://contoso.sharepoint.com/sites/sales", MaxSiteStorage = 100, WarningStorage = 80 }),
			nameof(ISharePointOnlineController.GetSiteContexts) => Task.FromResult(Array.Empty<SharePointOnlineSiteConent>()),
			nameof(ISharePointOnlineController.UpdateQuotas) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(sites);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/share-point-online/sites/edit?orgItemId=3&packageId=2&SiteCollectionID=9");

		var cut = context.Render<SiteEdit>();

		cut.WaitForAssertion(() => Assert.Equal("100", cut.FindAll("input")[0].GetAttribute("value")));
		cut.FindAll("input")[0].Change("3000000000");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0])));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ISharePointOnlineController.UpdateQuotas));
	}
}
