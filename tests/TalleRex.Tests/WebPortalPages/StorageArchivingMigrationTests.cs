using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Storage migrations (016), the archiving tab: the organizations are listed for the first archive space,
/// each with the text of its steps done, and using that space for new archives sends the ticked organizations'
/// item ids with it.</summary>
public class StorageArchivingMigrationTests
{
	[Fact]
	public async Task ListsForTheFirstSpace_AndSendsTheTickedOrganizationsToIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (migrations, fake) = ControllerFake.Create<IStorageSpaceMigrationsController>((name, _) => name switch
		{
			nameof(IStorageSpaceMigrationsController.GetStorageSpacesArchives) => Task.FromResult<IEnumerable<StorageSpaceTinyUi>>([new() { Id = 7, Name = "Archive North" }, new() { Id = 9, Name = "Archive South" }]),
			nameof(IStorageSpaceMigrationsController.GetOrganizationsWithArchiving) => Task.FromResult(new TablePagedDataUi<ArchiveWizardOrganizationUi>
			{
				Total = 2,
				Data = [new() { ItemId = 21, OrganizationName = "Contoso", StepsDone = 0 }, new() { ItemId = 22, OrganizationName = "Fabrikam", StepsDone = 2 }]
			}),
			nameof(IStorageSpaceMigrationsController.CreateNewArchiveFolders) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(migrations);

		var cut = context.Render<ArchivingTab>();
		cut.WaitForAssertion(() => Assert.Contains("Fabrikam", cut.Markup));
		var filter = Assert.IsType<StorageSpaceArchivingTableFilter>(fake.Calls.First(c => c.Name == nameof(IStorageSpaceMigrationsController.GetOrganizationsWithArchiving)).Args[0]);
		Assert.Equal(7, filter.DestinationSpaceId);
		Assert.Contains("Step0", cut.FindAll("tr").First(r => r.TextContent.Contains("Contoso")).TextContent);
		Assert.Contains("Step2", cut.FindAll("tr").First(r => r.TextContent.Contains("Fabrikam")).TextContent);

		await cut.FindAll("tr").First(r => r.TextContent.Contains("Fabrikam")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("a").First(b => b.TextContent.Trim() == "UseForNewArchivesBtn").ClickAsync(new());

		var create = Assert.Single(fake.Calls, c => c.Name == nameof(IStorageSpaceMigrationsController.CreateNewArchiveFolders));
		Assert.Equal(7, create.Args[0]);
		Assert.Equal([22], (int[])create.Args[1]!);
	}
}
