namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The two fields of the password reset policy that the portal changes; SelectedGroupId counts
/// only with EnablementType Selected.
/// </summary>
public class PasswordResetPoliciesUpdateModel
{
    public PasswordResetPoliciesEnabledStatus EnablementType { get; set; }
    public string SelectedGroupId { get; set; }
}
