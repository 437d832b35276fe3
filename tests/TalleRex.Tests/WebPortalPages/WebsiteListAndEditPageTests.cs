using System.Reflection;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using WebsitesIndex = TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Web site pages (part 043): the site edit page opened on its WordPress tab hands the tab the site and the PHP handler it runs.</summary>
public class WebsiteListAndEditPageTests
{
	/// <summary>Answers the calls a test doesn't name with an empty result of the method's type.</summary>
	private static (T Controller, ControllerFake Fake) Fake<T>(Func<string, object?[], object?>? answer = null) where T : class
		=> ControllerFake.Create<T>((name, args) => answer?.Invoke(name, args) ?? Empty(typeof(T), name));

	private static object Empty(Type controller, string name)
	{
		var type = controller.GetMethods().First(m => m.Name == name).ReturnType;
		if (!type.IsGenericType)
			return Task.CompletedTask;
		var result = type.GetGenericArguments()[0];
		object? value = result.IsValueType ? Activator.CreateInstance(result) : result.IsArray ? Array.CreateInstance(result.GetElementType()!, 0) : null;
		return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(result).Invoke(null, [value])!;
	}

	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(Fake<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 2, PackageId = 3 })).Controller);
		context.Services.AddSingleton(Fake<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator })).Controller);
		context.Services.AddSingleton(Fake<IPackageQuotasController>().Controller);
		context.Services.AddSingleton(Fake<IPackageController>().Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		return context;
	}

	[Fact]
	public async Task EditPageHandsTheWordPressTabTheSiteAndItsPhpHandler()
	{
		await using var context = NewContext();
		context.Services.AddSingleton(Fake<IWebsiteController>((name, _) => name == nameof(IWebsiteController.GetWebsite)
			? Task.FromResult(new WebsiteUi { Id = 9, Name = "shop.example.com", PackageId = 3, PhpInstalled = "php83" })
			: null).Controller);
		context.ComponentFactories.AddStub<WordPress>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/web/websites/edit?packageId=3&id=9&tab=WordPress");

		var cut = context.Render<EditHome>();

		cut.WaitForAssertion(() => cut.FindComponent<Stub<WordPress>>());
		var tab = cut.FindComponent<Stub<WordPress>>().Instance.Parameters;
		Assert.Equal((9, 3, "php83"), (tab.Get(x => x.WebsiteId), tab.Get(x => x.PackageId), tab.Get(x => x.PHPHandlerName)));
	}
}
