using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The peer's skillset self-assessment (part 052): the request sends only what differs from the peer's current
/// skills and certifications: a newly ticked certification is sent, a held one and an unchanged skill are not.</summary>
public class SkillsetSelfAssessPageTests
{
	[Fact]
	public async Task TheRequest_SendsOnlyTheNewlyTickedCertification()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var assessment = new SkillsetSelfAssessmentUi
		{
			SkillsetDefinitions = [new() { Id = 1, Name = "Networking" }, new() { Id = 2, Name = "SQL" }],
			Certifications = [new() { Id = 10, Name = "CCNA" }, new() { Id = 11, Name = "AZ-104" }],
			CurrentSkills =
			[
				new() { SkillsetDefinitionId = 1, Level = SkillLevelUi.Intermediate },
				new() { SkillsetDefinitionId = 1, Level = SkillLevelUi.Expert },
			],
			CurrentCertificationIds = [10],
			IsConnectWiseMember = true,
		};
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.IsIncludedInSelfAssessment) => Task.FromResult(true),
			nameof(ISkillsetDefinitionsController.GetSelfAssessment) => Task.FromResult<SkillsetSelfAssessmentUi?>(assessment),
			nameof(ISkillsetDefinitionsController.SubmitSelfAssessment) => Task.FromResult(5),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/peers/self-assess?userId=3&peerId=9");

		var cut = context.Render<SkillsetSelfAssess>();
		cut.WaitForAssertion(() => Assert.Contains("AZ-104", cut.Markup));
		cut.FindAll(".d-flex").Single(d => d.TextContent.Contains("AZ-104")).QuerySelector("input[type=checkbox]")!.Change(true);
		cut.FindAll("button").Last().Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.SubmitSelfAssessment)));
		var request = (SkillsetUpdateRequestSubmitUi)fake.Calls.Single(c => c.Name == nameof(ISkillsetDefinitionsController.SubmitSelfAssessment)).Args[1]!;
		Assert.Equal(9, request.PeerId);
		Assert.Empty(request.Skills);
		Assert.Equal([11], request.CertificationIds);
	}
}
