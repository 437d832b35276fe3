namespace TalleRex.Core.Providers.Wsus.Console.Const;

/// <summary>
/// Update IDs of the packages that the WSUS console helper publishes on the WSUS server
/// (<see cref="Dto.Method.UpdateTalleRexPackages"/>); the provider approves them by these IDs,
/// so the helper must publish each package under the same ID.
/// </summary>
public static class TalleRexPackages
{
    /// <summary>Microsoft Purview Information Protection client package.</summary>
    public static readonly Guid PurviewInfoProtection = new("7b626ced-540d-4c64-8b33-01e315495491");
}
