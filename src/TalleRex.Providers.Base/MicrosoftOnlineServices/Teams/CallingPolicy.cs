namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Calling policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class CallingPolicy : TeamsPolicyBase
{
    public bool AllowPrivateCalling { get; set; }
    public bool AllowCallForwardingToUser { get; set; }
    public bool AllowCallForwardingToPhone { get; set; }
    public string AllowVoicemail { get; set; }
    public bool AllowCallGroups { get; set; }
    public bool AllowDelegation { get; set; }
    public bool PreventTollBypass { get; set; }
    public string BusyOnBusyEnabledType { get; set; }
    public bool AllowWebPSTNCalling { get; set; }
    public string TeamsUserPlanUserModel { get; set; }
}
