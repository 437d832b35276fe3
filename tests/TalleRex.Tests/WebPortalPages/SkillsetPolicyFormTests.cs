using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The skillset definitions policy (016): its update-policy section saves through the policy form, which
/// shows the save's outcome, so a failed save shows its error and no success.</summary>
public class SkillsetPolicyFormTests
{
	[Fact]
	public async Task AFailedPolicySave_ShowsOnlyTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.GetSkillsetUpdatePolicy) => Task.FromResult(new SkillsetUpdatePolicyUi { ReassessmentWindowDays = 30 }),
			nameof(ISkillsetDefinitionsController.GetSkillsetDefinitions) => Task.FromResult(Array.Empty<SkillsetDefinitionSettingsUi>()),
			nameof(ISkillsetDefinitionsController.GetUserSkills) => Task.FromResult(Array.Empty<UserSkillsModel>()),
			nameof(ISkillsetDefinitionsController.GetCertifications) => Task.FromResult(Array.Empty<CertificationUi>()),
			nameof(ISkillsetDefinitionsController.SaveSkillsetUpdatePolicy) => Task.FromException<SkillsetUpdatePolicyUi>(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocController>((_, _) => Task.FromResult(Array.Empty<KeyValueGroup>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((_, _) => Task.FromResult<IEnumerable<SchedulingGroupMemberLiteUi>>([])).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPeersController>((_, _) => Task.FromResult(Array.Empty<PeerRow>())).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=1");
		var cut = context.Render<SettingList>();
		cut.WaitForAssertion(() => cut.Find("form"));
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.SaveSkillsetUpdatePolicy)));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
	}
}
