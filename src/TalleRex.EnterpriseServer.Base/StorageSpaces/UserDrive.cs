namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// A drive the Windows agent maps for a user: its letter, its WebDAV URL and an id telling where it comes from
/// ("C" and the folder id for a cloud folder, e.g. "C12").
/// </summary>
public class UserDrive
{
    public string DriveLetter { get; set; }

    public string Url { get; set; }

    public string Id { get; set; }
}
