namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// Why an Entra group cannot be an access group.
/// </summary>
public enum EntraAccessGroupUnusableReason
{
    None,
    DynamicMembership,
    OnPremisesSynced,
    MailEnabledSecurity,
    RoleAssignable,
}
