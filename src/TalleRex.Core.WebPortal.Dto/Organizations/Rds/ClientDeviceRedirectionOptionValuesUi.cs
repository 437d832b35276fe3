using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

[Flags]
public enum ClientDeviceRedirectionOptionValuesUi
{
    None = 0,
    AudioVideoPlayBack = 1 << 0,
    AudioRecording = 1 << 1,
    SmartCard = 1 << 2,
    PlugAndPlayDevice = 1 << 3,
    Drive = 1 << 4,
    Clipboard = 1 << 5,
    /// <summary>
    /// All combines the six bits into 63; a new bit must be added here too.
    /// </summary>
    All = AudioVideoPlayBack | AudioRecording | SmartCard | PlugAndPlayDevice | Drive | Clipboard,
    /// <summary>
    /// Not a device redirection but a security option stored with them (the mapper leaves it out of the
    /// valid redirections), so it is not part of All.
    /// </summary>
    CloseFocusedLessSecureRedirections = 1 << 6
}
