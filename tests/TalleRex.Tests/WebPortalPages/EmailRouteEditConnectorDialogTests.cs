using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An e-mail route's connector dialogs (part 052): a connector known by its sender IPs opens in the IPs mode;
/// switched to domains without the IP restriction, it is saved with the picked domains and without its old IPs.</summary>
public class EmailRouteEditConnectorDialogTests
{
	[Fact]
	public async Task SwitchedToDomains_TheConnectorIsSavedWithTheDomainsAndWithoutItsIps()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (routes, fake) = ControllerFake.Create<IEmailRoutesController>((name, _) => name switch
		{
			nameof(IEmailRoutesController.GetEmailConnector) => Task.FromResult(new InboudMailConnectorUI
			{
				Identity = "c1", Name = "Partner", Enabled = true, SenderIPAddresses = "10.0.0.1,10.0.0.2", RestrictDomainsToIPAddresses = false,
			}),
			nameof(IEmailRoutesController.UpdateEmailConnector) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(routes);
		context.Services.AddSingleton(ControllerFake.Create<IDomainSelectorController>((name, _) => name switch
		{
			nameof(IDomainSelectorController.GetOrganizationDomains) => Task.FromResult(new[] { new OrganizationDomainNameUi { DomainName = "contoso.com" } }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var cut = context.Render<EditConnectorDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.EmailRouteId, 6));
		Task Press(string caption) => cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains(caption)).ClickAsync(new());

		await cut.InvokeAsync(() => cut.Instance.OpenDialog("c1"));
		Assert.True(cut.Find("input[id$='_SenderIPs']").HasAttribute("checked"));
		cut.Find("input[id$='_Domains']").Change(true);
		await cut.InvokeAsync(() => cut.FindComponent<DropdownSelector<string>>().Instance.SelectedValuesChanged.InvokeAsync(["contoso.com"]));
		await Press("Review");
		await Press("Save");

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEmailRoutesController.UpdateEmailConnector)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IEmailRoutesController.UpdateEmailConnector)).Args;
		Assert.Equal((4, 6), ((int)sent[0]!, (int)sent[1]!));
		var connector = (NewMailConnectorUI)sent[2]!;
		Assert.Equal("c1", connector.Identity);
		Assert.Equal(["contoso.com"], connector.SenderDomainsList);
		Assert.Empty(connector.SenderIPAddressesList);
	}
}
