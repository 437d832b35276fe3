using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using SqlServerAddEdit = TalleRex.Core.WebPortal.Client.Pages.Databases.SqlServer.AddEdit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Database pages (part 041): the edit page shows the database's state, offers to activate a suspended
/// database or suspend an online one, and lets no changes be saved while it is suspended; a new SQL Server database's
/// name takes the prefix and suffix of the package's SQL Server database-name policy.</summary>
public class DatabaseEditPageTests
{
	[Theory]
	[InlineData(DatabaseStateUi.Online, "Online", "Suspend", false)]
	[InlineData(DatabaseStateUi.Suspended, "Suspended", "Activate", true)]
	public async Task ASuspendedDatabaseCanOnlyBeActivated(DatabaseStateUi state, string badge, string offered, bool saveDisabled)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (databases, fake) = ControllerFake.Create<IDatabaseController>((name, _) => name switch
		{
			nameof(IDatabaseController.GetSqlDatabase) => Task.FromResult<SqlDatabaseUi?>(new SqlDatabaseUi { Id = 8, Name = "shop", Users = [] }),
			nameof(IDatabaseController.GetSqlUsers) => Task.FromResult(Array.Empty<SqlUserUi>()),
			nameof(IDatabaseController.IsMsSqlWebsiteApplicationPoolUsersEnabled) => Task.FromResult(false),
			nameof(IDatabaseController.GetDatabaseState) => Task.FromResult(state),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(databases);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(true)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=4&id=8");
		var cut = context.Render<SqlServerAddEdit>();

		cut.WaitForAssertion(() => Assert.Equal(badge, cut.Find(".db-name-header-left .badge").TextContent.Trim()));
		Assert.Equal(8, fake.Calls.Single(c => c.Name == nameof(IDatabaseController.GetDatabaseState)).Args[0]);
		var wideActions = cut.FindAll(".db-name-header-actions-wide button").Select(b => b.TextContent.Trim()).ToList();
		Assert.Contains(offered, wideActions);
		Assert.DoesNotContain(offered == "Suspend" ? "Activate" : "Suspend", wideActions);
		Assert.Equal(saveDisabled, cut.Find("button[type=submit]").HasAttribute("disabled"));
	}

	[Fact]
	public async Task ANewDatabaseName_IsWrappedByTheSqlServerNamePolicy()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (databases, fake) = ControllerFake.Create<IDatabaseController>((name, _) => name switch
		{
			nameof(IDatabaseController.GetSqlUsers) => Task.FromResult(Array.Empty<SqlUserUi>()),
			nameof(IDatabaseController.IsMsSqlWebsiteApplicationPoolUsersEnabled) => Task.FromResult(false),
			nameof(IDatabaseController.AddSqlDatabase) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(databases);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(true)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 7 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDatabasePoliciesController>((name, _) => name == nameof(IDatabasePoliciesController.GetMsSqlPolicySettings)
			? Task.FromResult(new DatabasePolicyUi { DatabaseNamePolicy = new() { Prefix = "ms_", Suffix = "_db" }, UserNamePolicy = new() })
			: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=4");
		var cut = context.Render<SqlServerAddEdit>();

		cut.WaitForAssertion(() => Assert.Equal(["ms_", "_db"], cut.FindAll(".input-group-text").Select(s => s.TextContent)));
		cut.Find("input").Input("shop");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDatabaseController.AddSqlDatabase)));
		var added = fake.Calls.Single(c => c.Name == nameof(IDatabaseController.AddSqlDatabase)).Args;
		Assert.Equal(("ms_shop_db", ResourceGroupsUi.MsSqlServer), (((SqlDatabaseUi)added[0]!).Name, (ResourceGroupsUi)added[1]!));
	}
}
