using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure subscription editor (part 004): "save and exit" sends the edited security contacts of the
/// subscription and then returns to the organization's subscriptions; a refused update keeps the admin on the page.</summary>
public class AzureSubscriptionEditTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task SaveAndExit_SendsTheContactsAndLeavesOnlyOnceSaved(bool updateSucceeds)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (subscriptions, fake) = ControllerFake.Create<IAzureSubscriptionsController>((name, _) => name switch
		{
			nameof(IAzureSubscriptionsController.GetAzureSubscriptionModel) => Task.FromResult<AzureSubscriptionModel?>(new AzureSubscriptionModel { SubscriptionId = "sub-1", FriendlyName = "Main" }),
			nameof(IAzureSubscriptionsController.GetSecurityContactEmails) => Task.FromResult<string?>("old@example.com"),
			nameof(IAzureSubscriptionsController.UpdateSecurityProfilePolicy) => updateSucceeds ? Task.CompletedTask : Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(subscriptions);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AzureSubscriptionAccess>();
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/azure/azure-subscriptions/edit?orgItemId=4&packageId=2&id=sub-1");

		var cut = context.Render<Edit>();
		cut.WaitForAssertion(() => Assert.Equal("old@example.com", cut.Find("#asd-security-emails").GetAttribute("value")));
		cut.Find("#asd-security-emails").Change("new@example.com");
		var buttons = cut.FindComponent<SubmitButtonsPanel>();
		await cut.InvokeAsync(() => buttons.Instance.OnSaveAndExitClick.InvokeAsync());

		var update = fake.Calls.Single(c => c.Name == nameof(IAzureSubscriptionsController.UpdateSecurityProfilePolicy));
		Assert.Equal((4, "sub-1"), ((int)update.Args[0]!, (string)update.Args[1]!));
		Assert.Equal("new@example.com", ((AzureSubscriptionModel)update.Args[2]!).SecurityContactEmails);
		if (updateSucceeds)
			Assert.EndsWith("organizations/azure/azure-subscriptions/index?packageId=2&orgItemId=4", navigation.Uri, StringComparison.OrdinalIgnoreCase);
		else
			Assert.EndsWith("edit?orgItemId=4&packageId=2&id=sub-1", navigation.Uri);
	}
}
