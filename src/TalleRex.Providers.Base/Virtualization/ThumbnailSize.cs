namespace TalleRex.Providers.Base.Virtualization;

/// <summary>Size of a virtual machine screen thumbnail.</summary>
public enum ThumbnailSize
{
    Large
}
