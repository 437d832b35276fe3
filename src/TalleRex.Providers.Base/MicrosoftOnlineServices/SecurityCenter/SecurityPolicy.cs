namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;

/// <summary>
/// A subscription's Security Center policy resource (microsoft.Security/policies), read and written back whole.
/// </summary>
public class SecurityPolicy : AzureArmResource
{
}
