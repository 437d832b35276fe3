using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The distribution list import dialog (part 065): with an Office 365 tenant it lists the groups to import
/// and imports the rows picked into the organization; a failed import shows an error and does not tell the page it
/// imported, one that goes through does.</summary>
public class EOImportModelDialogTests
{
	[Fact]
	public async Task ThePickedGroupsAreImported_AndOnlyASuccessReachesThePage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetOrganizationO365Settings)
			? Task.FromResult(new OrganizationO365SettingsUi { TenantId = Guid.NewGuid() })
			: throw new InvalidOperationException(name)).Controller);
		var refuse = true;
		var (lists, fake) = ControllerFake.Create<IExchangeOnlineDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeOnlineDistributionListsController.GetDistributionGroupImport) => Task.FromResult(new[]
			{
				new ExchangeAccountUi { DisplayName = "Sales", PrimaryEmailAddress = "sales@contoso.com" },
				new ExchangeAccountUi { DisplayName = "Staff", PrimaryEmailAddress = "staff@contoso.com" },
			}),
			nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupImport) => refuse ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(lists);
		var imported = 0;
		var cut = context.Render<EOImportModelDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.OnImported, () => imported++));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		cut.WaitForAssertion(() => Assert.Equal(4, fake.Calls.Last(c => c.Name == nameof(IExchangeOnlineDistributionListsController.GetDistributionGroupImport)).Args[0]));
		cut.WaitForAssertion(() => Assert.NotNull(cut.FindAll("tr").FirstOrDefault(r => r.TextContent.Contains("staff@contoso.com"))));
		await cut.FindAll("tr").First(r => r.TextContent.Contains("staff@contoso.com")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		var import = () => cut.FindAll("button").First(b => b.TextContent.Trim() == "Import");

		await import().ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0])));
		Assert.Equal(0, imported);

		refuse = false;
		await import().ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(1, imported));
		var sent = fake.Calls.Last(c => c.Name == nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupImport)).Args;
		Assert.Equal(4, sent[0]);
		Assert.Equal(["staff@contoso.com"], ((ExchangeAccountUi[])sent[1]!).Select(a => a.PrimaryEmailAddress));
	}
}
