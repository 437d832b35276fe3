namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One authentication step of a risky sign-in.
/// </summary>
public class RiskySignInAuthenticationDetails
{
    public string AuthenticationMethod { get; set; }
    public string AuthenticationMethodDetail { get; set; }
    public string AuthenticationStepDateTime { get; set; }
    public string AuthenticationStepRequirement { get; set; }
    public string AuthenticationStepResultDetail { get; set; }
    public bool? Succeeded { get; set; }
}
