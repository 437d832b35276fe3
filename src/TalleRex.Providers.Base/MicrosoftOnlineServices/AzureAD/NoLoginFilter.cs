namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Filter of guest users by the time since their last sign-in (Any: no filter).
/// </summary>
public enum NoLoginFilter
{
    Any = 0,
    NoLogin45 = 1,
    NoLogin90 = 2,
    NoLogin180 = 3,
    NoLogin365 = 4,
}
