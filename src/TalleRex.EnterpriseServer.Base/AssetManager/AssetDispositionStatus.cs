namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Where an asset stands at the end of its life; None (0) means no disposition is recorded.
/// </summary>
public enum AssetDispositionStatus
{
    None,
    Issued,
    Unissued,
    Uncollected,
    Unrecoverable,
    Decommissioned,
    Destroyed,
    CheckedInUsedByOtherUser,
    CheckedOutLocked,
    Active,
    Pending,
    Disposed,
    Discarded,
    Used,
    Available
}
