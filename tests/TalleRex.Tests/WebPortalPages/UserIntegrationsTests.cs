using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The integrations tab of an organization user (part 065): the licence picker offers the connectors'
/// licences the user doesn't hold yet (a held SKU in any case hides it), by connection and name; assigning sends the
/// picked connection and SKU, and the assigned licence then leaves the picker.</summary>
public class UserIntegrationsTests
{
	[Fact]
	public async Task OnlyLicencesNotHeldAreOffered_AndAnAssignedOneLeavesThePicker()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var held = new List<ConnectorUserLicenseUi> { new() { ConnectionId = 1, ConnectionName = "Adobe", Sku = "e3", Name = "Creative" } };
		var (controller, fake) = ControllerFake.Create<IConnectorsController>((name, args) =>
		{
			switch (name)
			{
				case nameof(IConnectorsController.GetLicensesForProvisioning):
					return Task.FromResult(new ConnectorLicenseUi[]
					{
						new() { ConnectionId = 2, ConnectionName = "Zoom", Sku = "pro", Name = "Pro" },
						new() { ConnectionId = 1, ConnectionName = "Adobe", Sku = "E3", Name = "Creative" },
						new() { ConnectionId = 1, ConnectionName = "Adobe", Sku = "acro", Name = "Acrobat" },
					});
				case nameof(IConnectorsController.GetUserLicenses): return Task.FromResult(held.ToArray());
				case nameof(IConnectorsController.GetUserAccessGroupStatus): return Task.FromResult(Array.Empty<ConnectorUserAccessGroupStatusUi>());
				case nameof(IConnectorsController.GetUserStorage): return Task.FromResult(Array.Empty<ConnectorUserStorageUi>());
				case nameof(IConnectorsController.AssignUserLicense):
					held.Add(new() { ConnectionId = (int)args[2]!, ConnectionName = "Zoom", Sku = (string)args[3]!, Name = "Pro" });
					return Task.FromResult(new ConnectorActionResultUi { Success = true });
				default: throw new InvalidOperationException(name);
			}
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<UserIntegrations>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2).Add(x => x.AccountId, 9));
		IEnumerable<string?> Offered() => cut.FindComponent<Dropdown<string>>().Instance.Items.Select(i => i.Key);
		cut.WaitForAssertion(() => Assert.Equal([null, "1|acro", "2|pro"], Offered()));

		var picker = cut.FindComponent<Dropdown<string>>().Instance;
		await cut.InvokeAsync(() => picker.SelectedKeyChanged.InvokeAsync("2|pro"));
		await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button_Assign")).Click());

		cut.WaitForAssertion(() => Assert.Equal([null, "1|acro"], Offered()));
		Assert.Equal(new object?[] { 4, 9, 2, "pro" }, fake.Calls.Single(c => c.Name == nameof(IConnectorsController.AssignUserLicense)).Args);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "success");
	}
}
