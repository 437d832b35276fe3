using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicy;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Server retention policy editor (part 061): the tag choice offers the organization's tags
/// less those the policy already holds, an added tag leaves the choice and joins the policy, and a new policy
/// (no plan id) is sent as an addition with its tags.</summary>
public class RetentionPolicyEditorTests
{
	[Fact]
	public async Task TheChoiceLeavesOutHeldTags_AndANewPolicyIsAddedWithTheAddedTag()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (controller, fake) = ControllerFake.Create<IRetentionPoliciesController>((name, _) => name switch
		{
			nameof(IRetentionPoliciesController.GetPolicyTags) => Task.FromResult(new[]
			{
				new RetentionPolicyTagUi { TagId = 5, TagName = "Five" },
				new RetentionPolicyTagUi { TagId = 7, TagName = "Seven" },
				new RetentionPolicyTagUi { TagId = 9, TagName = "Nine" },
			}),
			nameof(IRetentionPoliciesController.AddRetentionPolicy) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var model = new RetentionPolicyUi { MailboxPlan = "Archive", SelectedTags = [new RetentionPolicyTagUi { TagId = 7, TagName = "Seven" }] };
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<PolicyEditor>(p => p.AddCascadingValue(actions).Add(x => x.Model, model));
		var choice = cut.FindComponent<Dropdown<string>>();
		cut.WaitForAssertion(() => Assert.Equal(["-1", "5", "9"], choice.Instance.Items.Select(i => i.Key)));

		await cut.InvokeAsync(() => choice.Instance.SelectedKeyChanged.InvokeAsync("9"));
		cut.FindAll("button").First(b => b.TextContent.Contains("Button.Add")).Click();
		cut.WaitForAssertion(() => Assert.Equal(["-1", "5"], cut.FindComponent<Dropdown<string>>().Instance.Items.Select(i => i.Key)));

		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRetentionPoliciesController.AddRetentionPolicy)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IRetentionPoliciesController.AddRetentionPolicy));
		Assert.Equal(4, sent.Args[0]);
		Assert.Equal([7, 9], ((RetentionPolicyUi)sent.Args[1]!).SelectedTags.Select(t => t.TagId));
	}
}
