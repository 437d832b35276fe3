using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using RetentionPolicyTagsIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.RetentionPolicyTags.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Online retention tags list (part 055) with its editor (053): the organization's tags are
/// listed by name, and a tag's name opens it in the editor, read from the controller.</summary>
public class ExchangeOnlineRetentionPolicyTagsTests
{
	[Fact]
	public async Task TheOrganizationsTagsAreListed_AndATagsNameFetchesItForTheEditor()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IExchangeOnlineRetentionPolicyTagController>((name, _) => name switch
		{
			nameof(IExchangeOnlineRetentionPolicyTagController.GetExchangeOnlineRetentionPolicyTagsPaged) => Task.FromResult(new List<ExchangeOnlineRetentionPolicyTagUi>
			{
				new() { Id = "t1", Name = "Keep 5 years" },
				new() { Id = "t2", Name = "Delete after 30 days" },
			}),
			nameof(IExchangeOnlineRetentionPolicyTagController.GetRetentionPolicyTag) => Task.FromResult(new ExchangeOnlineRetentionPolicyTagEdit { Id = "t1", Name = "Keep 5 years" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-online/retention-policy-tags/index?orgItemId=4");

		var cut = context.Render<RetentionPolicyTagsIndex>();

		cut.WaitForAssertion(() => Assert.Contains("Delete after 30 days", cut.Markup));
		Assert.Contains("Keep 5 years", cut.Markup);
		Assert.Equal(4, ((RetentionPolicyTagFilter)fake.Calls[0].Args[0]!).OrgItemId);

		await cut.FindAll("a, button").First(e => e.TextContent.Trim() == "Keep 5 years").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineRetentionPolicyTagController.GetRetentionPolicyTag)));
		Assert.Equal([4, "t1"], fake.Calls.Last(c => c.Name == nameof(IExchangeOnlineRetentionPolicyTagController.GetRetentionPolicyTag)).Args);
	}
}
