namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    /// <summary>
    /// None is 0, and the status description is empty for it.
    /// </summary>
    public enum AssetDispositionStatusUi
    {
        None,
        Issued,
        Unissued,
        Uncollected,
        Unrecoverable,
        Decommissioned,
        /// <summary>An unrecovered asset recorded as destroyed.</summary>
        Destroyed,
        CheckedInUsedByOtherUser,
        CheckedOutLocked,
        Active,
        Pending,
        Disposed,
        Discarded,
        /// <summary>An asset collected back from its user (the collect page), and one free to be reassigned (the reassign page).</summary>
        Used,
        Available,
    }

    /// <summary>
    /// Starts at 1, so default(...) is not a named member.
    /// </summary>
    public enum AssetDispositionSubStatusUi
    {
        // No sub-status (the deleted assets page hides it).
        None = 0,
        Lost = 1,
        Stolen,
        AccidentalDestruction,
        Abandoned,
        Destroyed,
        DisposedOf,
        Donated,
        Repairable,
        Refurbish,
        Thrift,
        Recycled,
        NotRepairable,
        NotFit,
        Shelved,
    }
}
