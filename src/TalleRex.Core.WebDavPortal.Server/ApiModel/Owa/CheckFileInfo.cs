/*
 * Describes one file's identity, size, access flags and related URLs as a data contract. Because
 * the class carries [DataContract], data contract serializers include only the [DataMember]
 * properties, each under its own property name.
 */
using System;
using System.Runtime.Serialization;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Owa;

[DataContract]
public class CheckFileInfo
{
    [DataMember] public string BaseFileName { get; set; }
    [DataMember] public string OwnerId { get; set; }
    [DataMember] public string UserId { get; set; }
    [DataMember] public string UserFriendlyName { get; set; }
    /// <summary>
    /// Size is a long, so byte counts above int.MaxValue fit.
    /// </summary>
    [DataMember] public long Size { get; set; }
    [DataMember] public string Version { get; set; }

    /// <summary>
    /// Each flag is a bool defaulting to false, so a flag left unset is serialized as false rather
    /// than omitted.
    /// </summary>
    [DataMember] public bool SupportsCoauth { get; set; }
    [DataMember] public bool SupportsCobalt { get; set; }
    [DataMember] public bool SupportsFolders { get; set; }
    [DataMember] public bool SupportsLocks { get; set; }
    [DataMember] public bool SupportsGetLock { get; set; }
    [DataMember] public bool SupportsExtendedLockLength { get; set; }
    [DataMember] public bool SupportsScenarioLinks { get; set; }
    [DataMember] public bool SupportsSecureStore { get; set; }
    [DataMember] public bool SupportsUpdate { get; set; }
    [DataMember] public bool UserCanWrite { get; set; }

    [DataMember] public string DownloadUrl { get; set; }

    [DataMember] public bool ReadOnly { get; set; }
    [DataMember] public bool RestrictedWebViewOnly { get; set; }

    [DataMember] public string ClientUrl { get; set; }
    [DataMember] public bool CloseButtonClosesWindow { get; set; }
    [DataMember] public string Extention { get; set; }
    [DataMember] public string HostEditUrl { get; set; }
    /// <summary>
    /// LastModifiedTime is a plain string, so no date format is imposed here; whoever sets it
    /// decides the text.
    /// </summary>
    [DataMember] public string LastModifiedTime { get; set; }
    [DataMember] public bool LicenseCheckForEditIsEnabled { get; set; }
}
