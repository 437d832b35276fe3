using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user's mailbox archives (part 065): eDiscovery search results are listed only once the user asks for
/// them, an archive without a name shows its file's name, and while an export of the mailbox is pending the export
/// is locked and a reset of the account's state is offered.</summary>
public class UserArchivesTests
{
	[Fact]
	public async Task SearchResultsShowOnRequest_AndAPendingExportLocksTheExport()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeAccountArchivesController>((name, _) => name switch
		{
			nameof(IExchangeAccountArchivesController.GetExchangeAccount) => Task.FromResult(new ExchangeAccountUi
			{
				AccountType = ExchangeAccountType.User,
				AccountStatus = ExchangeAccountStatusUi.PendingExportOnPremiseMailboxActiveUserArchives,
			}),
			nameof(IExchangeAccountArchivesController.GetExchangeAccountArchives) => Task.FromResult(new[]
			{
				new ExchangeAccountArchiveUi { Id = 1, ArchivePath = @"\\files\archives\ann-search.pst", Type = ExchangeAccountArchiveTypeUi.EDiscoveryResult },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(true)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IEDiscoverySearchController>((_, _) => Task.FromResult(false)).Controller);

		var cut = context.Render<UserArchives>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2).Add(x => x.AccountId, 31));

		IEnumerable<AngleSharp.Dom.IElement> Buttons() => cut.FindAll(".archives-actions-container button");
		cut.WaitForAssertion(() => Assert.Contains(Buttons(), b => b.TextContent.Trim() == "btnResetAccountState.Text"));
		Assert.True(Buttons().Single(b => b.TextContent.Trim() == "btnExportOnPremiseMailboxes.Text.Process").HasAttribute("disabled"));
		Assert.Empty(cut.FindAll(".user-archive-name"));

		await cut.Find(".archives-actions-container input[type=checkbox]").ChangeAsync(new() { Value = true });

		cut.WaitForAssertion(() => Assert.Equal(["ann-search.pst"], cut.FindAll(".user-archive-name").Select(n => n.TextContent.Trim())));
	}
}
