using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PIM groups of the Azure settings (part 004): only eligible groups are offered as groups that need
/// authorization, and a group taken out of the eligible ones is dropped from those that need authorization too.</summary>
public class AzurePimEligibleGroupsTests
{
	[Fact]
	public async Task AuthorizationGroupsFollowTheEligibleOnes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IAzureSettingsGeneralController>((name, _) => name switch
		{
			nameof(IAzureSettingsGeneralController.GetAllO365SecurityGroups) => Task.FromResult<OrganizationSecurityGroupUi[]?>(
			[
				new OrganizationSecurityGroupUi { AzureObjectId = "g-ops", DisplayName = "Ops" },
				new OrganizationSecurityGroupUi { AzureObjectId = "g-hr", DisplayName = "HR" },
				new OrganizationSecurityGroupUi { AzureObjectId = "g-it", DisplayName = "IT" },
			]),
			nameof(IAzureSettingsGeneralController.GetAllO365DirectoryRoles) => Task.FromResult<DirectoryRoleUi[]?>([]),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		string[]? required = null;
		var cut = context.Render<PimEligibleGroups>(p => p
			.Add(x => x.OrgItemId, 4)
			.Add(x => x.EligibleGroups, ["g-it", "g-hr"])
			.Add(x => x.AuthorizationRequiredGroups, ["g-hr"])
			.Add(x => x.AuthorizationRequiredRoles, [])
			.Add(x => x.AuthorizationRequiredGroupsChanged, v => required = v));

		DropdownSelector<string> Selector(string id) => cut.FindComponents<DropdownSelector<string>>().Single(d => d.Instance.Id == id).Instance;
		cut.WaitForAssertion(() => Assert.Equal(["g-it", "g-hr"], Selector("azs-pim-required-groups").Items.Select(i => i.Key)));

		await cut.InvokeAsync(() => Selector("azs-pim-groups").SelectedValuesChanged.InvokeAsync(["g-it", "g-ops"]));
		Assert.Equal(["g-it", "g-ops"], Selector("azs-pim-required-groups").Items.Select(i => i.Key));
		Assert.Equal([], required);
	}
}
