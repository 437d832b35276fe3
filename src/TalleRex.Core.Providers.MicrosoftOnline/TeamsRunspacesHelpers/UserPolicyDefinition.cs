namespace TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;

/// <summary>
/// A policy assignment as Get-CsOnlineUser reports it on a user (TeamsCallingPolicy, TenantDialPlan,
/// ...): the name of the assigned policy and the authority that assigned it.
/// </summary>
public class UserPolicyDefinition
{
    public string Name { get; set; }
    public string Authority { get; set; }
}
