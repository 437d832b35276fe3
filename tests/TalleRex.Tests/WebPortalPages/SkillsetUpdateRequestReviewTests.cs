using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.SkillsetUpdateRequests;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Skillset update requests (016), the review page: a decision needs a comment, so a blank one is refused on
/// the page and nothing is sent; with a comment the approval is sent for the request and the page returns to the list.</summary>
public class SkillsetUpdateRequestReviewTests
{
	[Fact]
	public async Task ApprovingNeedsAComment_ThenSendsItAndReturnsToTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.GetSkillsetUpdateRequest) => Task.FromResult<SkillsetUpdateRequestUi?>(new SkillsetUpdateRequestUi { Id = 21, PeerName = "Dana Reyes" }),
			nameof(ISkillsetDefinitionsController.GetCertifications) => Task.FromResult(Array.Empty<CertificationUi>()),
			nameof(ISkillsetDefinitionsController.GetSkillsetUpdateRequestProofDocuments) => Task.FromResult(Array.Empty<TeamChannelDocumentUi>()),
			nameof(ISkillsetDefinitionsController.ApproveSkillsetUpdateRequest) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/settings/policies/skillset-definition-policy/update-request-review?userId=4&id=21");

		var cut = context.Render<Review>();
		cut.WaitForAssertion(() => Assert.Contains("Dana Reyes", cut.Markup));
		cut.Find("textarea").Change("   ");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Approve").ClickAsync(new());

		Assert.Contains("CommentRequired", cut.Markup);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.ApproveSkillsetUpdateRequest));

		cut.Find("textarea").Change("Certificates checked");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Approve").ClickAsync(new());

		var approve = Assert.Single(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.ApproveSkillsetUpdateRequest));
		Assert.Equal([4, 21, "Certificates checked"], approve.Args);
		Assert.Contains("skillset-definition-policy/update-requests", navigation.Uri);
	}
}
