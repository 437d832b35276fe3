namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// All GDAP policies of a user's settings; one of them is the default.
/// </summary>
public class GdapPolicies : PolicyUiBase
{
    public GdapPolicyUi[] Policies { get; set; } = [];
}
