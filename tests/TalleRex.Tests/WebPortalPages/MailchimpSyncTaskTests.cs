using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Mailchimp sync task form (part 052): when the user's Mailchimp policy cannot be loaded, the stored
/// list names and ids are saved back as they were.</summary>
public class MailchimpSyncTaskTests
{
	[Fact]
	public async Task WithoutThePolicy_TheStoredListsAreSavedBack()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 12 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<ITalleRexPoliciesController>((name, _) => throw new InvalidOperationException(name)).Controller);
		var cut = context.Render<MailchimpSync>();

		await cut.InvokeAsync(() => cut.Instance.SetParametersAsync(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "LIST1_USE", ParameterValue = "true" },
			new ScheduleTaskParameterInfoUi { ParameterId = "LIST1_NAME", ParameterValue = "Customers" },
			new ScheduleTaskParameterInfoUi { ParameterId = "LIST1_ID", ParameterValue = "a1b2c3" },
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("Customers", parameters["LIST1_NAME"]);
		Assert.Equal("a1b2c3", parameters["LIST1_ID"]);
		Assert.Equal("True", parameters["LIST1_USE"]);
	}
}
