namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Channels policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class ChannelsPolicy : TeamsPolicyBase
{
    public bool AllowPrivateChannelCreation { get; set; }
    public string TeamsUserPlanUserModel { get; set; }
}
