using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The policy settings form (053): save and exit leaves only after the save went through, the administrator
/// (user 1) for the account policy list and any other user for the home page; a failed save stays on the form.</summary>
public class PolicyFormBaseTests
{
	[Theory]
	[InlineData(1, false, "AccountPolicies")]
	[InlineData(7, false, "Home")]
	[InlineData(1, true, null)]
	public async Task SaveAndExit_LeavesOnlyAfterASave(int userId, bool saveFails, string? leavesFor)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("settings/policies/skillset");
		var start = navigation.Uri;
		var saves = 0;

		var cut = context.Render<FormBase<SkillsetUpdatePolicyUi>>(p => p
			.Add(x => x.UserId, userId)
			.Add(x => x.Model, new SkillsetUpdatePolicyUi { ReassessmentWindowDays = 30 })
			.Add(x => x.OnValidSubmit, (EditContext _) => { saves++; return saveFails ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask; }));

		await cut.FindAll("button").First(b => b.TextContent.Contains("SaveAndExit")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(1, saves));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Equal([saveFails ? "error" : "success"], toasts);
		var back = leavesFor switch
		{
			"AccountPolicies" => UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, userId),
			"Home" => UrlInfo.BuildUrl(Control.Home_Index, userId),
			_ => null
		};
		var expected = back is null ? start : navigation.ToAbsoluteUri($"redirect-to?redirectUrl={Uri.EscapeDataString(back)}").ToString();
		Assert.Equal(expected, navigation.Uri);
	}
}
