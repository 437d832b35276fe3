using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure alert templates (053): a template imported from Azure is deleted only once its rules are
/// deactivated, else a warning shows and nothing is deleted; the rule form opens a template whose stored resource group
/// no longer exists with that name as a new group to create, and sends the rule for that group with the chosen location
/// (a location goes only with a new group).</summary>
public class AzureAlertTemplatesTests
{
	[Theory]
	[InlineData(PublishingTypeUi.Outdated, false)]
	[InlineData(PublishingTypeUi.Deactivated, true)]
	public async Task AnImportedTemplate_IsDeletedOnlyWhenDeactivated(PublishingTypeUi state, bool deleted)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (controller, fake) = ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetAzureAlertTemplatesPaged) => Task.FromResult(new TablePagedDataUi<AlertTemplateRow>
			{
				Total = 1,
				Data = [new() { Id = 3, UserId = 7, Name = "CPU high", AzureRuleId = "/subscriptions/s/rules/cpu" }]
			}),
			nameof(IMicrosoftOnlineSharedController.CheckPublishingOfAzureAlertTemplate) => Task.FromResult(new PublishingResultUi { PublishingType = state }),
			nameof(IMicrosoftOnlineSharedController.DeleteAzureAlertTemplate) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<AlertTemplates>(p => p.Add(x => x.UserId, 7).Add(x => x.OrganizationItemId, 4));
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("a[title=DeleteTemplate]")));
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await cut.Find("a[title=DeleteTemplate]").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.True(context.JSInterop.Invocations.Count(i => i.Identifier == "showToast") > toastsBefore));
		var toast = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).First().Arguments[0];
		Assert.Equal(deleted ? "success" : "warning", toast);
		Assert.Equal(deleted, fake.Calls.Any(c => c.Name == nameof(IMicrosoftOnlineSharedController.DeleteAzureAlertTemplate)));
	}

	[Fact]
	public async Task AMissingResourceGroup_IsSentAsANewGroupWithItsLocation()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (controller, fake) = ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) => name switch
		{
			nameof(IMicrosoftOnlineSharedController.GetAzureResourceGroups) => Task.FromResult(new[] { new AzureResourceGroupUi { Name = "rg-prod", LocationName = "westeurope" } }),
			nameof(IMicrosoftOnlineSharedController.GetAzureLocations) => Task.FromResult(new[] { new AzureLocationUi { Location = "northeurope", Displayname = "North Europe" } }),
			nameof(IMicrosoftOnlineSharedController.CreateOrUpdateAzureAlertRules) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var published = 0;

		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/?orgItemId=4");
		var cut = context.Render<AlertRuleForm>(p => p.Add(x => x.RulesPublished, () => published++));
		await cut.InvokeAsync(() => cut.Instance.Open(5, "rg-gone"));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".alert-rule-new-group")));
		Assert.Contains(cut.FindAll(".alert-rule-new-group input"), i => i.GetAttribute("value") == "rg-gone");
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Continue")).Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoftOnlineSharedController.CreateOrUpdateAzureAlertRules)));
		var args = fake.Calls.Single(c => c.Name == nameof(IMicrosoftOnlineSharedController.CreateOrUpdateAzureAlertRules)).Args;
		Assert.Equal([4, "rg-gone", "northeurope", 5], args);
		cut.WaitForAssertion(() => Assert.Equal(1, published));
	}
}
