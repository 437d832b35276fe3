namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user or sign-in risk level condition of a conditional access policy, named as Graph writes it.
/// </summary>
public enum AadConditionalAccessPolicyRiskLevel
{
    low,
    medium,
    high,
    hidden,
    none
}
