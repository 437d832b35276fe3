using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.DriveMaps;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Cloud folder drive maps (part 062): the add page starts on the first folder not mapped yet, shows its
/// network path and sends that folder, labelled with its name, before going back to the drive maps; with no folder
/// left to map it offers no create.</summary>
public class CloudFolderDriveMapsTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task TheFirstUnmappedFolderIsSent_OrCreateIsDisabledWithNone(bool hasFolders)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		SystemFileUi[] folders = hasFolders
			? [new() { Name = "Sales", UncPath = @"\\files\Sales", Url = "https://files/Sales" }, new() { Name = "Legal", Url = "https://files/Legal" }]
			: [];
		var (controller, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) => name switch
		{
			nameof(IEnterpriseStorageFoldersController.GetNotMappedEnterpriseFolders) => Task.FromResult(folders),
			nameof(IEnterpriseStorageFoldersController.CreateMappedDrive) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/cloud-folders/drive-maps/add?orgItemId=4&packageId=2");

		var cut = context.Render<Add>();
		var create = cut.Find("button[type=submit]");

		if (!hasFolders)
		{
			Assert.True(create.HasAttribute("disabled"));
			return;
		}
		Assert.Equal(@"\\files\Sales", cut.Find("small.form-text").TextContent.Trim());
		await cut.Find("form").SubmitAsync();

		var model = (MappedDriveUi)fake.Calls.Single(c => c.Name == nameof(IEnterpriseStorageFoldersController.CreateMappedDrive)).Args[1]!;
		Assert.Equal(("Sales", "Sales", "E"), (model.FolderName, model.LabelAs, model.DriveLetter));
		Assert.Contains("orgItemId=4", navigation.Uri);
		Assert.DoesNotContain("drive-maps/add", navigation.Uri);
	}
}
