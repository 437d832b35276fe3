namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;

/// <summary>
/// One entry of a three-level grouping (T2TMigrationStatus: a device under its migration status
/// and one chunk of its status description), grouped by Status, then Chunk.
/// </summary>
public record LevelItem<TStatus, TChunk, TItem>(TStatus Status, TChunk Chunk, TItem Device);
