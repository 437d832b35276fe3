using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The identity-protection rules of the Azure security settings (part 004): a rule's scope shows only while
/// the rule is on, the locations picker only for the Selected scope, and each choice is written into the model.</summary>
public class IdentityProtectionSettingsTests
{
	[Fact]
	public async Task ScopeFieldsFollowTheRuleAndTheLocationsPickerTheSelectedScope()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationGlobalAdministratorUsers) => Task.FromResult(new[] { new ExchangeAccountRow { AzureObjectId = "obj-1", DisplayName = "Ann" } }),
			nameof(IOrganizationSharedController.GetOrgsByUserId) => Task.FromResult(Array.Empty<OrgUi>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var model = new AzureSecuritySettingsUi
		{
			IdentityProtectionLowRiskySignInRequireMfaEnabled = true,
			IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType = IdentityProtectionIncludeUsersTypeUi.All,
			IdentityProtectionLowRiskySignInRequireMfaSelectedLocations = [],
			IdentityProtectionLowRiskySignInRequireMfaExcludeUsers = [],
		};

		var cut = context.Render<IdentityProtectionSettings>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 7).Add(x => x.UserId, 3));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("input[type=radio]").Count));
		Assert.Empty(cut.FindComponents<LocationsPicker>());

		await cut.Find("input[type=radio][value=Selected]").ChangeAsync(new() { Value = "Selected" });

		Assert.Equal(IdentityProtectionIncludeUsersTypeUi.Selected, model.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType);
		Assert.Equal(3, Assert.Single(cut.FindComponents<LocationsPicker>()).Instance.UserId);

		await cut.FindAll("input[type=checkbox]")[0].ChangeAsync(new() { Value = false });

		Assert.False(model.IdentityProtectionLowRiskySignInRequireMfaEnabled);
		Assert.Empty(cut.FindAll("input[type=radio]"));
	}
}
