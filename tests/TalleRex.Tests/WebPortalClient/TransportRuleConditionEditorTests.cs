using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The transport-rule condition editors: Visible decides whether the condition shows, and its delete button clears it.</summary>
public class TransportRuleConditionEditorTests
{
	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		return context;
	}


	[Fact]
	public async Task HiddenCondition_RendersNothing()
	{
		await using var context = NewContext();
		var cut = context.Render<BoolConditionEditor<bool>>(p => p
			.Add(x => x.Visible, false)
			.Add(x => x.Checked, true));

		Assert.Empty(cut.Markup.Trim());
	}

	[Fact]
	public async Task DeleteButton_UnchecksThenRaisesConditionDeleted()
	{
		await using var context = NewContext();
		var events = new List<string>();
		var cut = context.Render<BoolConditionEditor<bool>>(p => p
			.Add(x => x.Visible, true)
			.Add(x => x.Checked, true)
			.Add(x => x.CheckedChanged, (bool v) => events.Add("checked:" + v))
			.Add(x => x.ConditionDeleted, () => events.Add("deleted")));

		Assert.NotEmpty(cut.FindAll("input[type=checkbox]"));
		cut.Find(".fa-trash-alt").ParentElement!.Click();

		Assert.Equal(["checked:False", "deleted"], events);
	}

	[Fact]
	public async Task HeaderCondition_ShowsInTheSharedContainer()
	{
		await using var context = NewContext();
		var cut = context.Render<HeaderConditionEditor<string>>(p => p
			.Add(x => x.Visible, true));

		Assert.NotEmpty(cut.FindAll(".fa-trash-alt"));
	}

	[Fact]
	public async Task HeaderCondition_DeleteClearsTheParentsNameAndValue()
	{
		await using var context = NewContext();
		var events = new List<string>();
		var cut = context.Render<HeaderConditionEditor<string>>(p => p
			.Add(x => x.Visible, true)
			.Add(x => x.HeaderName, "X-Spam")
			.Add(x => x.HeaderValue, "yes")
			.Add(x => x.HeaderNameChanged, (string v) => events.Add("name:" + v))
			.Add(x => x.HeaderValueChanged, (string v) => events.Add("value:" + v))
			.Add(x => x.ConditionDeleted, () => events.Add("deleted")));

		cut.Find(".fa-trash-alt").ParentElement!.Click();

		Assert.Equal(["name:", "value:", "deleted"], events);
	}
}
