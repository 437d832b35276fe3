namespace TalleRex.Providers.Base.OS
{
    /// <summary>The rights of an SMB share access entry; the names are those Grant-SmbShareAccess takes.</summary>
    public enum ShareAccessRight
    {
        Full,
        Change,
        Read,
        Custom
    }
}
