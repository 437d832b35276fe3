using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The system-preferred MFA section of the Azure security settings (part 004): a tenant that gives no policy
/// gets a warning and no section; a policy's values are copied into the model and shown, with the include-group
/// picker only for the selected-group target.</summary>
public class SystemPreferredMfaTests
{
	[Fact]
	public async Task NoPolicyWarnsAndHidesTheSection_APolicyFillsTheModel()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		SystemPreferredMfaPolicyUi? policy = null;
		context.Services.AddSingleton(ControllerFake.Create<IAzureSecuritySettingsController>((name, _) =>
			name == nameof(IAzureSecuritySettingsController.GetSystemPreferredMfaPolicy) ? Task.FromResult(policy) : throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<AzureSecurityGroupsSelector>();

		var none = context.Render<SystemPreferredMfa>(p => p.Add(x => x.Model, new AzureSecuritySettingsUi()).Add(x => x.OrgItemId, 7));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "warning");
		Assert.Empty(none.FindAll(".asec-subsection"));

		policy = new SystemPreferredMfaPolicyUi { State = SystemPreferredMfaPolicyStateUi.Enabled, IncludeTargetType = SystemPreferredMfaPolicyIncludeTargetTypeUi.SelectedGroup, IncludeGroupId = "g-in", ExcludeGroupId = "g-out" };
		var model = new AzureSecuritySettingsUi();
		var cut = context.Render<SystemPreferredMfa>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 7));

		Assert.True(model.SystemPreferredMfaPolicyVisible);
		Assert.Equal((SystemPreferredMfaPolicyStateUi.Enabled, "g-in", "g-out"), (model.SystemPreferredMfaPolicyState!.Value, model.SystemPreferredMfaPolicyIncludeGroupId, model.SystemPreferredMfaPolicyExcludeGroupId));
		Assert.Single(cut.FindAll(".asec-subsection"));
		Assert.Equal(2, cut.FindComponents<Stub<AzureSecurityGroupsSelector>>().Count);
	}
}
