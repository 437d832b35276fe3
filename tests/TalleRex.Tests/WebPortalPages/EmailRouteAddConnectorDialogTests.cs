using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An e-mail route's new-connector dialog (part 052): the domains offered start with "*" ahead of the
/// customer's own; a connector that identifies the partner by sender IPs is created with its IPs and without the
/// domains picked before switching to that mode.</summary>
public class EmailRouteAddConnectorDialogTests
{
	[Fact]
	public async Task InSenderIpsMode_TheConnectorIsCreatedWithItsIpsAndNoDomains()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (routes, fake) = ControllerFake.Create<IEmailRoutesController>((name, _) => name switch
		{
			nameof(IEmailRoutesController.CreateEmailConnector) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(routes);
		context.Services.AddSingleton(ControllerFake.Create<IDomainSelectorController>((name, _) => name switch
		{
			nameof(IDomainSelectorController.GetOrganizationDomains) => Task.FromResult(new[] { new OrganizationDomainNameUi { DomainName = "contoso.com" } }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<SenderIPAddresses>();
		var cut = context.Render<AddConnectorDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.EmailRouteId, 6));
		Task Press(string caption) => cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains(caption)).ClickAsync(new());

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		var domains = cut.FindComponent<DropdownSelector<string>>();
		Assert.Equal(["*", "contoso.com"], domains.Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => domains.Instance.SelectedValuesChanged.InvokeAsync(["contoso.com"]));
		cut.Find("form input").Change("Partner");
		cut.Find("input[id$='_SenderIPs']").Change(true);
		cut.FindComponent<Stub<SenderIPAddresses>>().Instance.Parameters.Get(x => x.SenderIPAddressesList).Add("10.0.0.1");
		await Press("Review");
		await Press("Save");

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEmailRoutesController.CreateEmailConnector)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IEmailRoutesController.CreateEmailConnector)).Args;
		Assert.Equal((4, 6), ((int)sent[0]!, (int)sent[1]!));
		var connector = (NewMailConnectorUI)sent[2]!;
		Assert.Equal("Partner", connector.Name);
		Assert.Empty(connector.SenderDomainsList);
		Assert.Equal(["10.0.0.1"], connector.SenderIPAddressesList);
	}
}
