using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization user's create page (014, with its sections and 065's user detail panels) and the edit
/// page's general settings form (065): the create page sends the names, sign-in name and password entered, the general
/// settings form saves the display name changed. Every other controller the pages' sections call answers empty.</summary>
public class OrganizationUserCreateEditTests
{
	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));

		// Every controller answers empty (no items, no settings) unless the test answers it.
		foreach (var type in typeof(IMenuController).Assembly.GetTypes().Where(t => t.IsInterface && t.Name.EndsWith("Controller", StringComparison.Ordinal) && !t.ContainsGenericParameters))
		{
			var proxy = DispatchProxy.Create(type, typeof(ControllerFake));
			((ControllerFake)proxy).Answer = (name, _) => Empty(type, name);
			context.Services.AddSingleton(type, proxy);
		}
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name == nameof(IAuthController.CurrentUserInfo)
			? Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "serveradmin", UserId = 1, EffectiveUserId = 1, Role = UserRoleUi.Administrator, AccountType = 1 })
			: Empty(typeof(IAuthController), name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name == nameof(IMenuController.GetDefaults)
			? Task.FromResult(new MenuDefaults())
			: Empty(typeof(IMenuController), name)).Controller);
		return context;
	}

	// The empty answer of a controller's method: a finished task of no items (arrays, lists) or of the type's default.
	private static object? Empty(Type controller, string name)
	{
		var method = controller.GetInterfaces().Prepend(controller).SelectMany(i => i.GetMethods()).First(m => m.Name == name);
		if (method.ReturnType == typeof(Task))
			return Task.CompletedTask;
		if (!method.ReturnType.IsGenericType || method.ReturnType.GetGenericTypeDefinition() != typeof(Task<>))
			return null;
		var type = method.ReturnType.GetGenericArguments()[0];
		object? value = type.IsArray ? Array.CreateInstance(type.GetElementType()!, 0)
			: type.IsGenericType && type.GetGenericArguments().Length == 1 && type.IsAssignableFrom(typeof(List<>).MakeGenericType(type.GetGenericArguments())) ? Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()))
			: type.IsValueType ? Activator.CreateInstance(type) : null;
		return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type).Invoke(null, [value]);
	}

	private static void Open(BunitContext context, string url) =>
		context.Services.GetRequiredService<NavigationManager>().NavigateTo(url);

	[Fact]
	public async Task CreateUser_SendsTheNamesSignInNameAndPasswordEntered()
	{
		await using var context = NewContext();
		OrgUserCreationModel? sent = null;
		var (create, _) = ControllerFake.Create<IActiveUsersCreateController>((name, args) =>
		{
			switch (name)
			{
				case nameof(IActiveUsersCreateController.GetOptions):
					return Task.FromResult(new OrgUserCreationOptions { CompanyName = "Contoso", SubscruberNumberVisible = false });
				case nameof(IActiveUsersCreateController.Create):
					sent = (OrgUserCreationModel)args[0]!;
					return Task.FromResult(Array.Empty<string>());
				default:
					return Empty(typeof(IActiveUsersCreateController), name);
			}
		});
		context.Services.AddSingleton(create);
		// The default location is confirmed.
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);

		Open(context, "/organizations/organization/active-users/create?orgItemId=4&packageId=2");
		var cut = context.Render<Create>();
		cut.WaitForState(() => cut.FindComponents<SectionContactInfo>().Count == 1);

		var names = cut.FindComponent<SectionContactInfo>().FindAll("input");
		names[0].Input("Ann");
		cut.FindComponent<SectionContactInfo>().FindAll("input")[2].Input("Lee");
		cut.FindComponent<SectionGeneral>().Find(".upn-glued > input").Change("ann.lee");
		var domains = cut.FindComponent<DomainSelector>();
		await cut.InvokeAsync(() => domains.Instance.OrganizationDomainChanged.InvokeAsync(new OrganizationDomainNameUi { DomainName = "contoso.test" }));
		var password = cut.FindComponent<PasswordComponentFor>();
		await cut.InvokeAsync(() => password.Instance.PasswordChanged.InvokeAsync("Str0ng!Pass"));
		await cut.InvokeAsync(() => password.Instance.ConfirmPasswordChanged.InvokeAsync("Str0ng!Pass"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.NotNull(sent));
		Assert.Equal(("Ann", "Lee", "Ann Lee"), (sent!.FirstName, sent.LastName, sent.DisplayName));
		Assert.Equal(("ann.lee", "ann.lee@contoso.test", "Str0ng!Pass"), (sent.AccountName, sent.UserPrincipalName, sent.PasswordString));
		Assert.Equal((4, 2, "Contoso"), (sent.ItemId, sent.PackageId, sent.Company));
	}

	[Fact]
	public async Task EditUserGeneralSettings_SavesTheDisplayNameChanged()
	{
		await using var context = NewContext();
		OrgUserEditModel Load() => new()
		{
			AccountId = 31, OrgItemId = 4, DisplayName = "Ann Lee", UserPrincipalName = "ann.lee@contoso.test",
			OrgUserDetail = new OrgUserDetailModel { FirstName = "Ann", LastName = "Lee", LocationAddressModel = new LocationAddressModel { Country = new CountryUi { Name = "Norway" } } }
		};
		OrgUserEditModel? saved = null;
		var (edit, _) = ControllerFake.Create<IActiveUserEditController>((name, args) =>
		{
			switch (name)
			{
				case nameof(IActiveUserEditController.GetActiveUser):
					return Task.FromResult(Load());
				case nameof(IActiveUserEditController.SaveSettings):
					saved = (OrgUserEditModel)args[0]!;
					return Task.FromResult(saved);
				default:
					return Empty(typeof(IActiveUserEditController), name);
			}
		});
		context.Services.AddSingleton(edit);
		context.Services.AddSingleton(ControllerFake.Create<IActiveUsersCreateController>((name, _) => name == nameof(IActiveUsersCreateController.GetOptions)
			? Task.FromResult(new OrgUserCreationOptions())
			: Empty(typeof(IActiveUsersCreateController), name)).Controller);
		var actions = context.Render<BackgroundActions>().Instance;

		Open(context, "/organizations/organization/active-users/edit?orgItemId=4&packageId=2&accountId=31&userId=1");
		var cut = context.Render<GeneralSettings>(p => p.AddCascadingValue(actions)
			.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2).Add(x => x.AccountId, 31).Add(x => x.UserId, 1)
			.Add(x => x.RedirectUrlAfterSave, (string?)null));
		cut.WaitForState(() => cut.FindAll("form").Count == 1);
		cut.WaitForAssertion(() => Assert.Contains("ann.lee@contoso.test", cut.Markup));

		cut.FindAll("input.form-control")[0].Change("Ann Lee-Smith");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.NotNull(saved));
		Assert.Equal(("Ann Lee-Smith", 31), (saved!.DisplayName, saved.AccountId));
	}
}
