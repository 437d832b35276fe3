namespace TalleRex.Providers.Base.OS;

/// <summary>
/// The access granted on a folder of a Unix host; no caller names a member yet.
/// </summary>
public enum UnixPermission
{
}
