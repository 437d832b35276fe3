using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using ExchangeTagsIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicyTags.Index;
using GlobalTagsIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalRetentionPolicyTags.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Retention tag pages: the global tags (part 016) are listed and a tag's edit action reads it for the
/// editor below the list; an organization's Exchange tags (part 061) are listed, and a confirmed delete removes the
/// tag of that organization and lists the tags again.</summary>
public class RetentionPolicyTagPagesTests
{
	[Fact]
	public async Task GlobalTagsAreListed_AndEditReadsTheTagForTheEditor()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IRetentionPolicyController>((name, _) => name switch
		{
			nameof(IRetentionPolicyController.GetRetentionPolicyTags) => Task.FromResult(new[] { new RetentionPolicyTagUi { TagId = 6, TagName = "Keep 1 year" } }),
			nameof(IRetentionPolicyController.GetRetentionPolicyTag) => Task.FromResult(new RetentionPolicyTagUi { TagId = 6, TagName = "Keep 1 year" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<GlobalTagsIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Keep 1 year", cut.Markup));
		Assert.Null(fake.Calls[0].Args[0]);
		await cut.FindAll("i.fa-edit").First().ParentElement!.ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRetentionPolicyController.GetRetentionPolicyTag)));
		Assert.Equal([null, 6], fake.Calls.Single(c => c.Name == nameof(IRetentionPolicyController.GetRetentionPolicyTag)).Args);
	}

	[Fact]
	public async Task AnAddedGlobalTagLeavesTheEditorBlank_EvenWhenTheListRendersAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IRetentionPolicyController>((name, _) => name switch
		{
			nameof(IRetentionPolicyController.GetRetentionPolicyTags) => Task.FromResult(new[] { new RetentionPolicyTagUi { TagId = 6, TagName = "Keep 1 year" } }),
			nameof(IRetentionPolicyController.AddRetentionPolicyTag) => Task.FromResult(11),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<GlobalTagsIndex>();
		cut.WaitForAssertion(() => Assert.Contains("Keep 1 year", cut.Markup));
		cut.Instance._model.TagName = "Keep 2 years";
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "AddNew").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Single(fake.Calls, c => c.Name == nameof(IRetentionPolicyController.AddRetentionPolicyTag)));

		cut.Render();
		Assert.DoesNotContain(cut.FindAll("input"), i => i.GetAttribute("value") == "Keep 2 years");
	}

	[Fact]
	public async Task ExchangeTagsAreListed_AndAConfirmedDeleteRemovesTheTagAndListsAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IRetentionPoliciesController>((name, _) => name switch
		{
			nameof(IRetentionPoliciesController.GetRetentionPolicyTags) => Task.FromResult(new[] { new RetentionTagUi { Id = 7, TagName = "Delete after 30 days" } }),
			nameof(IRetentionPoliciesController.DeleteRetentionPolicyTag) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-server/retention-policy-tags/index?orgItemId=4");

		var cut = context.Render<ExchangeTagsIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Delete after 30 days", cut.Markup));
		await cut.FindAll("i.fa-trash-alt").First().ParentElement!.ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count(c => c.Name == nameof(IRetentionPoliciesController.GetRetentionPolicyTags))));
		Assert.Equal([4, 7], fake.Calls.Single(c => c.Name == nameof(IRetentionPoliciesController.DeleteRetentionPolicyTag)).Args);
	}
}
