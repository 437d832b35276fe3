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
    }
}
