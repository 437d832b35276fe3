namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Why an asset was disposed of; starts at 1, so 0 names no reason.
/// </summary>
public enum AssetDispositionSubStatus
{
    Lost = 1,
    Stolen,
    AccidentalDestruction,
    Abandoned,
    Destroyed,
    DisposedOf,
    Donated
}
