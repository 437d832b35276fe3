namespace TalleRex.Providers.Base.Common;

/// <summary>
/// The NTFS access level granted on a folder.
/// </summary>
public enum NTFSPermission
{
    Read,
    Write,
    Modify
}
