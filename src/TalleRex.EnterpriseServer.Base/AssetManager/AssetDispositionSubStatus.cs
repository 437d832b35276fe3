namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Why an asset was disposed of; None (0) names no reason.
/// </summary>
public enum AssetDispositionSubStatus
{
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
    Shelved
}
