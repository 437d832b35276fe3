using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The caller ID section of a Teams policy (053): a policy on the default shows only that choice, leaving
/// it shows the caller ID settings and hands the policy back, and a policy without a substitute starts on
/// "public anonymous".</summary>
public class TeamsCallerIdPolicyTests
{
	[Fact]
	public async Task LeavingTheDefaultShowsTheSettings_AndHandsThePolicyBack()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new CallerIdPolicyUi { UseDefault = true, CallingIDSubstitute = null, ServiceNumber = "15555550199" };
		var handedBack = new List<CallerIdPolicyUi>();

		var cut = context.Render<CallerIdPolicy>(p => p.Add(x => x.Model, policy).Add(x => x.OnChange, m => handedBack.Add(m)));

		Assert.Equal(CallingIDSubstituteTypeUi.PublicAnonymous, policy.CallingIDSubstitute);
		Assert.Single(cut.FindAll("input[type=checkbox]"));
		Assert.Empty(cut.FindAll("input[value='15555550199']"));

		cut.Find("input[type=checkbox]").Change(false);

		Assert.Same(policy, Assert.Single(handedBack));
		Assert.False(policy.UseDefault);
		Assert.Equal(3, cut.FindAll("input[type=checkbox]").Count);
		Assert.Single(cut.FindAll("input[value='15555550199']"));
	}
}
