namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Caller Id policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class CallerIdPolicy : TeamsPolicyBase
{
    public bool BlockIncomingPstnCallerID { get; set; } = false;
    public bool EnableUserOverride { get; set; }
    public CallingIDSubstituteType? CallingIDSubstitute { get; set; } = CallingIDSubstituteType.Service;
    public string ServiceNumber { get; set; } = "15555550123";
    public string TeamsUserPlanUserModel { get; set; }
}
