using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The cloud folders section of a new Exchange Server mailbox (part 061): a new personal folder is asked
/// for with a soft quota only when the quota kind is Warning; with existing folders chosen, no personal folder is
/// made and the chosen shared folders go by full name, comma-joined, with the access chosen.</summary>
public class ExchangeServerMailboxCloudFoldersSectionTests
{
	[Fact]
	public async Task TheChoicesGoIntoTheNewMailboxModel()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (folders, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) =>
			name == nameof(IEnterpriseStorageFoldersController.GetEnterpriseSharedFoldersFast)
				? Task.FromResult(new[] { new SystemFileUi { Name = "Sales", FullName = @"\\fs\Sales" }, new SystemFileUi { Name = "Legal", FullName = @"\\fs\Legal" } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(folders);
		var model = new OrgUserCreationModel();

		var cut = context.Render<CloudFoldersSection>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 3));
		cut.WaitForAssertion(() => cut.Find("input[type=radio][value=Hard]"));
		Assert.Equal(new object?[] { 3 }, Assert.Single(fake.Calls).Args);
		cut.Instance.PopulateModel();
		Assert.Equal((true, true), (model.IsNeedSetPersonalFolder, model.CreateQuotaSoft));

		cut.Find("input[type=radio][value=Hard]").Change(true);
		cut.Instance.PopulateModel();
		Assert.Equal((true, false), (model.IsNeedSetPersonalFolder, model.CreateQuotaSoft));

		cut.Find("input[type=radio][value=UseExisting]").Change(true);
		var picker = cut.FindComponents<Select2<Select2Item, string>>().First(s => s.Instance.Multiple);
		await cut.InvokeAsync(() => picker.Instance.SelectedValuesChanged.InvokeAsync([@"\\fs\Sales", @"\\fs\Legal"]));
		cut.Instance.PopulateModel();
		Assert.False(model.IsNeedSetPersonalFolder);
		Assert.Equal(@"\\fs\Sales,\\fs\Legal", model.AssignToSharedFolder);
		Assert.Equal(LocalizationHelper.Localize(FolderPermissionType.ReadWrite), model.SharedFolderAccessType);
	}
}
