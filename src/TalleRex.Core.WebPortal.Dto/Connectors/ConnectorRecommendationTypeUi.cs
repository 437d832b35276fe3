namespace TalleRex.Core.WebPortal.Dto.Connectors
{
    /// <summary>
    /// Positional recommendation kinds; append new kinds at the end to keep existing numbers.
    /// </summary>
    public enum ConnectorRecommendationTypeUi
    {
        LicenseOnDeletedUser,
        LicenseOnUnmatchedUser,
        UnassignedSeats,
        UnusedSeat,
        LicenseOnSuspendedUser,
        StorageOnInactiveUser,
        OrphanedSharedStorage,
        StorageAllowanceNearlyFull,
        SsoUnhealthy,
        AccessGroupMemberWithoutSeat,
        SeatHolderNotInAccessGroup,
        AccessGroupUnhealthy,
        // The integrations page's account-level kinds (a stale account, a licence on an inactive or a sharing-only
        // user, a licence on a deleted user).
        StaleUserAccount,
        InactiveUserLicense,
        SharingOnlyLicensedUser,
        DeletedUserLicense,
    }
}
