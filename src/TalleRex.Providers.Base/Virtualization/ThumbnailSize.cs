namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Size of a virtual machine or snapshot thumbnail image.
/// </summary>
public enum ThumbnailSize
{
    Large
}
