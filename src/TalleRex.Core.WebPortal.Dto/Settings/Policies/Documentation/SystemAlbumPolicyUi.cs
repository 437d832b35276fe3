namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

/// <summary>
/// System Album Policy User Interface.
/// </summary>
public class SystemAlbumPolicyUi
{
    /// <summary>
    /// Gets or sets the system album type identifier.
    /// </summary>
    public SystemAlbumType? Type { get; set; }

    /// <summary>
    /// Gets or sets the key that identifies the system album.
    /// </summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    public string Name { get; set; } = string.Empty;
}
