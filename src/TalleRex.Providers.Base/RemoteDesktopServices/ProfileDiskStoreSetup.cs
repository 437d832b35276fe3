namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// What a user profile disk stores: the whole profile or only chosen folders.
/// </summary>
public enum ProfileDiskStoreSetup
{
    StoreAll = 0,
    StoreFolders,
}
