namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Call Park policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class CallParkPolicy : TeamsPolicyBase
{
    public bool AllowCallPark { get; set; }
}
