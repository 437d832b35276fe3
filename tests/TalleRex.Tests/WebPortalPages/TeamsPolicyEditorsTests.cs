using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Teams policy editors (053): a policy with no modes yet gets the cmdlets' values that the editors
/// fall back to, and the first checkbox (the default policy) hands the policy back.</summary>
public class TeamsPolicyEditorsTests
{
	[Fact]
	public async Task CallingPolicy_FillsItsModes_AndHandsThePolicyBack()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new CallingPolicyUi { UseDefault = false };
		var handedBack = new List<CallingPolicyUi>();

		var cut = context.Render<CallingPolicy>(p => p.Add(x => x.Model, policy).Add(x => x.OnChange, m => handedBack.Add(m)));

		Assert.Equal("UserOverride", policy.AllowVoicemail);
		Assert.Equal("Enabled", policy.BusyOnBusyEnabledType);
		cut.FindAll("input[type=checkbox]")[0].Change(true);
		Assert.Same(policy, Assert.Single(handedBack));
	}

	[Fact]
	public async Task MeetingPolicies_StartOnTheFirstModes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var meeting = new MeetingPolicyUi { UseDefault = false, ScreenSharingMode = "SingleApplication" };
		var broadcast = new MeetingBroadcastPolicyUi();
		var messaging = new MessagingPolicyUi();

		context.Render<MeetingPolicy>(p => p.Add(x => x.Model, meeting));
		context.Render<MeetingBroadcastPolicy>(p => p.Add(x => x.Model, broadcast));
		context.Render<MessagingPolicy>(p => p.Add(x => x.Model, messaging));

		Assert.Equal("EnabledOutgoingIncoming", meeting.IPAudioMode);
		Assert.Equal("SingleApplication", meeting.ScreenSharingMode);
		Assert.Equal("EveryoneInCompany", meeting.AutoAdmittedUsers);
		Assert.Equal("Everyone", broadcast.BroadcastAttendeeVisibilityMode);
		Assert.Equal("Unrated", messaging.GiphyRatingType);
	}

	[Fact]
	public async Task EmergencyCallingPolicy_AsksForAGroupWhileItOnlyNotifies()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new EmergencyCallingPolicyUi { UseDefault = false };

		var cut = context.Render<EmergencyCallingPolicy>(p => p.Add(x => x.Model, policy));

		Assert.Equal("NotificationOnly", policy.NotificationMode);
		Assert.Contains("NotificationGroupIsRequired", cut.Markup);
	}
}
