using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Skillset;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Editing a member's skills in the skillset definitions policy (016): the page lists one skill per
/// skillset definition, at the member's stored level or at none, and saving sends that whole list for the member
/// before returning to the policy; a member that the ConnectWise members do not hold sends the user back at once.</summary>
public class EditUserSkillsPageTests
{
	[Theory]
	[InlineData("jdoe")]
	[InlineData("gone")]
	public async Task SavesOneSkillPerDefinition_OrLeavesForAnUnknownMember(string member)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.GetSkillsetDefinitions) => Task.FromResult(new[]
			{
				new SkillsetDefinitionSettingsUi { Id = 1, Name = "Networking" },
				new SkillsetDefinitionSettingsUi { Id = 2, Name = "Security" },
				new SkillsetDefinitionSettingsUi { Id = 3, Name = "Cloud" },
			}),
			nameof(ISkillsetDefinitionsController.GetCertifications) => Task.FromResult(Array.Empty<CertificationUi>()),
			nameof(ISkillsetDefinitionsController.GetUserSkillsByMemberIdentifier) => Task.FromResult(new UserSkillsModel
			{
				Identifier = "jdoe",
				Skills = [new UserSkillAssignmentUi { SkillsetDefinitionId = 2, Level = SkillLevelUi.Expert }, new UserSkillAssignmentUi { SkillsetDefinitionId = 9, Level = SkillLevelUi.Beginner }]
			}),
			nameof(ISkillsetDefinitionsController.GetUserCertifications) => Task.FromResult(Array.Empty<UserCertificationAssignmentUi>()),
			nameof(ISkillsetDefinitionsController.UpdateUserSkills) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((name, _) =>
			name == nameof(IConnectWiseController.GetAllSystemMembersLight)
				? Task.FromResult<IEnumerable<SchedulingGroupMemberLiteUi>>([new SchedulingGroupMemberLiteUi { Identifier = "jdoe", FirstName = "Jane", LastName = "Doe" }])
				: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<SkillLevelSelector>();
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		var policy = "http://localhost/" + UrlInfo.BuildUrl(Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy, userId: 4);
		navigation.NavigateTo($"/settings/policies/skillset-definition-policy/edit?userId=4&userIdentifier={member}");

		var cut = context.Render<EditUserSkills>();
		if (member == "gone")
		{
			cut.WaitForAssertion(() => Assert.Equal(policy, navigation.Uri));
			Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.UpdateUserSkills));
			return;
		}
		cut.WaitForAssertion(() => Assert.Contains("Cloud", cut.Markup));
		cut.FindAll("button").Single(b => b.TextContent.Contains("SaveChanges")).Click();

		cut.WaitForAssertion(() => Assert.Equal(policy, navigation.Uri));
		var update = fake.Calls.Single(c => c.Name == nameof(ISkillsetDefinitionsController.UpdateUserSkills));
		Assert.Equal((4, "jdoe"), ((int)update.Args[0]!, (string)update.Args[1]!));
		var skills = (UserSkillAssignmentUi[])update.Args[2]!;
		Assert.Equal([(1, SkillLevelUi.None), (2, SkillLevelUi.Expert), (3, SkillLevelUi.None)], skills.Select(s => (s.SkillsetDefinitionId, s.Level)));
	}
}
