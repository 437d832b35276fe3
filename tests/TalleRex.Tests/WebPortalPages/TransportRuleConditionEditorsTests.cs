using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online transport rule condition editors (part 055): a condition not chosen shows nothing; a
/// chosen one hands back what is typed, and its delete button clears every value it edits (handed back as null)
/// before the rule hears that the condition was deleted.</summary>
public class TransportRuleConditionEditorsTests
{
	[Fact]
	public async Task DeletingAConditionClearsItsValuesBeforeReportingTheDeletion()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name switch
		{
			nameof(IExchangeOnlineAccountController.GetAccounts) => Task.FromResult(Array.Empty<EOAccount>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/exchange-online/transport-rules/add?orgItemId=7");
		var events = new List<string>();

		var hidden = context.Render<TextConditionEditor<string>>(p => p.Add(x => x.Visible, false).Add(x => x.Text, "secret"));
		Assert.Empty(hidden.FindAll("textarea"));
		var text = context.Render<TextConditionEditor<string>>(p => p
			.Add(x => x.Visible, true)
			.Add(x => x.Text, "invoice")
			.Add(x => x.TextChanged, v => events.Add($"text:{v ?? "null"}"))
			.Add(x => x.ConditionDeleted, () => events.Add("deleted")));
		text.Find("textarea").Change("receipt");
		await text.InvokeAsync(() => text.Find("a.has-tooltip").Click());
		Assert.Equal(["text:receipt", "text:null", "deleted"], events);

		events.Clear();
		var user = context.Render<UserEvaluateConditionEditor<string>>(p => p
			.Add(x => x.Visible, true)
			.Add(x => x.UserToEvaluate, ExchangeOnlineTransportRuleManagerForEvaluatedUser.Sender)
			.Add(x => x.SelectedAccounts, [new EOAccount { DisplayName = "Ann" }])
			.Add(x => x.UserToEvaluateChanged, v => events.Add($"user:{v?.ToString() ?? "null"}"))
			.Add(x => x.SelectedAccountsChanged, v => events.Add($"accounts:{(v is null ? "null" : v.Length.ToString())}"))
			.Add(x => x.ConditionDeleted, () => events.Add("deleted")));
		await user.InvokeAsync(() => user.FindAll("a.has-tooltip").Last().Click());
		Assert.Equal(["user:null", "accounts:null", "deleted"], events);
	}
}
