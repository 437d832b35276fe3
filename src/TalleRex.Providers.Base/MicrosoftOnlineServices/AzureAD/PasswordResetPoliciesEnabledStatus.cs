namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Who may reset their own password: the enablementType of the tenant's password reset policy
/// (0 nobody, 1 the members of the selected group, 2 all users).
/// </summary>
public enum PasswordResetPoliciesEnabledStatus
{
    None = 0,
    Selected = 1,
    All = 2
}
