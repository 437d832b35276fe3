namespace TalleRex.Providers.Base.OS
{
    /// <summary>The kind of link OperatingSystem/Link makes at fileLink pointing to target.</summary>
    public enum FileLinkType
    {
        HardLink,
        SymbolicLink,
        Junction
    }
}
