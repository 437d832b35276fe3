using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebDeployPublishing;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Rebuilding a website's Web Deploy publishing profile (part 043): only the FTP accounts of the site's own
/// folder are offered, by name; the users follow the chosen database, and the build sends the chosen database and
/// FTP account without the placeholders left unchosen.</summary>
public class RebuildPublishingProfileTests
{
	[Fact]
	public async Task OffersTheSitesFtpAccounts_AndSendsOnlyTheChosenItems()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (databases, databaseFake) = ControllerFake.Create<IDatabaseController>((name, _) => name switch
		{
			nameof(IDatabaseController.GetSqlDatabases) => Task.FromResult(new[] { new SqlDatabaseUi { Id = 7, Name = "shop" } }),
			nameof(IDatabaseController.GetSqlUsersByDatabaseId) => Task.FromResult(new[] { new SqlUserUi { Id = 21, Name = "shopuser" } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(databases);
		context.Services.AddSingleton(ControllerFake.Create<IFtpController>((name, _) => name == nameof(IFtpController.GetFtpAccounts)
			? Task.FromResult(new[] { new FtpAccountUi { Id = 1, Name = "web-b", Folder = "\\site" }, new FtpAccountUi { Id = 2, Name = "other", Folder = "\\other" }, new FtpAccountUi { Id = 3, Name = "web-a", Folder = "\\site" } })
			: throw new InvalidOperationException(name)).Controller);
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) =>
			name == nameof(IWebsiteController.SaveWebDeployPublishingProfile) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(websites);
		int changed = 0;

		var cut = context.Render<RebuildPublishingProfile>(p => p.Add(x => x.PackageId, 2).Add(x => x.WebsiteId, 9).Add(x => x.VirDirContentPath, "\\site")
			.Add(x => x.OnWebsiteSettingsChanged, () => changed++));
		var selectors = cut.FindComponents<DropdownSelector<int>>();
		Assert.Equal([0, 3, 1], selectors[2].Instance.Items.Select(i => i.Key));
		Assert.Equal([0], selectors[1].Instance.Items.Select(i => i.Key));

		await cut.InvokeAsync(() => selectors[0].Instance.OnItemSelected.InvokeAsync(7));
		Assert.Equal(new object?[] { 2, 7 }, databaseFake.Calls.Single(c => c.Name == nameof(IDatabaseController.GetSqlUsersByDatabaseId)).Args);
		Assert.Equal([0, 21], cut.FindComponents<DropdownSelector<int>>()[1].Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => cut.FindComponents<DropdownSelector<int>>()[2].Instance.SelectedValueChanged.InvokeAsync(3));
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());

		var save = Assert.Single(fake.Calls);
		Assert.Equal(9, save.Args[0]);
		Assert.Equal([7, 3], (int[])save.Args[1]!);
		Assert.Equal(1, changed);
	}
}
