namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// Drive item ids grouped by the folder that holds them (no folder id: read one by one).
/// </summary>
public class DriveItemParentGroup
{
    public string ParentFolderId { get; set; }
    public string[] DriveItemIds { get; set; }
}
