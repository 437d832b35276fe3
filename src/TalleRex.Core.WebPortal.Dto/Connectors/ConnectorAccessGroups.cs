/*
 * Two Entra access group enums: whether groups can be used at all, and why one group can't; None
 * (0) means no reason.
 */
namespace TalleRex.Core.WebPortal.Dto.Connectors
{
    public enum EntraAccessGroupAvailabilityUi
    {
        Available,
        TenantNotConnected,
        AppReadOnly,
        InsufficientPermissions
    }

    public enum EntraAccessGroupUnusableReasonUi
    {
        None,
        DynamicMembership,
        OnPremisesSynced,
        MailEnabledSecurity,
        RoleAssignable
    }
}
