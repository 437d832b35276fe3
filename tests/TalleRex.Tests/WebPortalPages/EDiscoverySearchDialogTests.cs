using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The eDiscovery search dialog of a user's archives (part 065): opening it offers the signed-in user's
/// address for the report, and the search starts over the chosen archives with what the form holds; the caller
/// hears of a started search only, and a refused start shows its error.</summary>
public class EDiscoverySearchDialogTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheSearchStartsOverTheChosenArchives_AndOnlyAStartedOneIsReported(bool refused)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IEDiscoverySearchController>((name, _) => name switch
		{
			nameof(IEDiscoverySearchController.GetCurrentUserEmail) => Task.FromResult("admin@contoso.com"),
			nameof(IEDiscoverySearchController.StartEDiscoverySearch) => refused ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		int started = 0;

		void Parameters(ComponentParameterCollectionBuilder<EDiscoverySearchDialog> p) => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 4)
			.Add(x => x.AccountId, 9).Add(x => x.ArchiveIds, new[] { 5, 6 }).Add(x => x.OnStarted, () => started++);

		var cut = context.Render<EDiscoverySearchDialog>(Parameters);
		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		// the archives page opens the dialog from a click, and its render passes the archive ids again
		cut.Render(Parameters);

		Assert.Equal("admin@contoso.com", cut.FindAll("input").Last().GetAttribute("value"));
		cut.Find("textarea").Change("invoice");
		await cut.InvokeAsync(() => cut.Find(".modal-footer button").Click());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEDiscoverySearchController.StartEDiscoverySearch)));
		var args = fake.Calls.Single(c => c.Name == nameof(IEDiscoverySearchController.StartEDiscoverySearch)).Args;
		var request = (EDiscoverySearchRequestUi)args[3]!;
		Assert.Equal((2, 4, 9), ((int)args[0]!, (int)args[1]!, (int)args[2]!));
		Assert.Equal(("admin@contoso.com", "invoice"), (request.SendReportTo, request.KeywordRulesRaw));
		Assert.Equal([5, 6], request.ArchiveIds);
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Equal(refused ? 0 : 1, started);
		Assert.Contains(refused ? "error" : "success", toasts);
	}
}
