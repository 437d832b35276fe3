using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components.DetailsTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A cloud folder's General tab (part 053) shows the folder's quota type, as the server reads it (Soft or Hard), chosen.</summary>
public class CloudSharedFolderGeneralTests
{
	[Theory]
	[InlineData(FolderQuotaType.Soft)]
	[InlineData(FolderQuotaType.Hard)]
	public async Task The_folders_quota_type_is_the_chosen_one(FolderQuotaType type)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"alpha","UserId":2}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) => name switch
		{
			nameof(IEnterpriseStorageFoldersController.GetEnterpriseFolderV2) => Task.FromResult(new SharedFolderEdit { Name = "Plans", FolderSize = 1.5, FsrmQuotaType = type }),
			nameof(IEnterpriseStorageFoldersController.GetEnterpriseFolderFilesCount) => Task.FromResult(0),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<DriveLetterSelector>();

		var cut = context.Render<General>(p => p.Add(x => x.OrgItemId, 1).Add(x => x.PackageId, 2).Add(x => x.FolderName, "Plans"));

		cut.WaitForAssertion(() => Assert.EndsWith("_" + type, cut.FindAll("input[type=radio]").Single(i => i.HasAttribute("checked")).Id));
	}
}
