using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoleTemplates;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>User role templates (part 014): re-pushing a template to its matching organizations leaves out those with
/// local changes, keeps the overwrite choice, and is handed to the page only once the dialog has closed.</summary>
public class UserRoleTemplateOrganizationsDialogTests
{
	[Fact]
	public async Task RepushMatching_SkipsLocallyChangedOrganizations_AndWaitsForTheClose()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (templates, fake) = ControllerFake.Create<IUserRoleTemplatesController>((name, _) => name switch
		{
			nameof(IUserRoleTemplatesController.GetTemplateOrganizations) => Task.FromResult(new[]
			{
				new UserRoleTemplateOrganizationUi { OrgItemId = 11, OrganizationName = "Contoso" },
				new UserRoleTemplateOrganizationUi { OrgItemId = 12, OrganizationName = "Fabrikam", HasLocalChanges = true },
				new UserRoleTemplateOrganizationUi { OrgItemId = 13, OrganizationName = "Northwind" },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(templates);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		UserRoleTemplateOrganizationsDialog.RepushRequest? handed = null;
		var cut = context.Render<UserRoleTemplateOrganizationsDialog>(p => p
			.Add(x => x.UserId, 2)
			.Add(x => x.OnRepush, EventCallback.Factory.Create<UserRoleTemplateOrganizationsDialog.RepushRequest>(new object(), r => handed = r)));
		var template = new UserRoleTemplateUi { Role = { Id = 5, Name = "Helpdesk" } };

		await cut.InvokeAsync(() => cut.Instance.OpenAsync(template));
		cut.WaitForAssertion(() => Assert.Contains("Northwind", cut.Markup));
		cut.Find("input[type=checkbox]").Change(true);
		await cut.FindAll("button").First(b => b.QuerySelector(".brilalin-share-01") != null).ClickAsync(new());
		Assert.Null(handed);

		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnClosedJs());
		Assert.NotNull(handed);
		Assert.Same(template, handed.Template);
		Assert.Equal([11, 13], handed.OrgItemIds);
		Assert.True(handed.OverwriteLocalChanges);
		Assert.Equal([2, 5], fake.Calls.First(c => c.Name == nameof(IUserRoleTemplatesController.GetTemplateOrganizations)).Args);
	}

	[Fact]
	public async Task Compare_NeedsTheOrganizationRolesReadRight_NotTheTemplatesOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IUserRoleTemplatesController>((_, _) =>
			Task.FromResult(new[] { new UserRoleTemplateOrganizationUi { OrgItemId = 11, OrganizationName = "Contoso" } })).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var user = new AuthUser
		{
			IsAuthenticated = true, UserId = 2, PeerRoleId = 5, AccountType = 1,
			Permissions = new() { ["UserRoleTemplates"] = RoleAccessTypeUi.Read | RoleAccessTypeUi.Write }
		};
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(user)).Controller);
		var cut = context.Render<UserRoleTemplateOrganizationsDialog>(p => p.Add(x => x.UserId, 2));

		await cut.InvokeAsync(() => cut.Instance.OpenAsync(new UserRoleTemplateUi { Role = { Id = 5, Name = "Helpdesk" } }));
		cut.WaitForAssertion(() => Assert.Contains("Contoso", cut.Markup));

		Assert.Empty(cut.FindAll(".brilalin-search-list"));
		Assert.NotEmpty(cut.FindAll(".brilalin-share-01"));
	}
}
