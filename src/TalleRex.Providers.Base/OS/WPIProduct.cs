using System.Runtime.Serialization;

namespace TalleRex.Providers.Base.OS;

/// <summary>
/// A product a package installer can install (a package of the Web Platform Installer, Chocolatey
/// and the like) as its feed describes it.
/// </summary>
[Serializable]
[DataContract]
public class WPIProduct
{
    [DataMember] public string ProductId { get; set; }
    [DataMember] public string Title { get; set; }
    [DataMember] public string Summary { get; set; }
    [DataMember] public string LongDescription { get; set; }
    [DataMember] public string Version { get; set; }
    [DataMember] public string Author { get; set; }
    [DataMember] public string AuthorUri { get; set; }
    [DataMember] public string Link { get; set; }
    [DataMember] public string Logo { get; set; }
    [DataMember] public string EulaUrl { get; set; }
    [DataMember] public string DownloadedLocation { get; set; }
    [DataMember] public int FileSize { get; set; }
    [DataMember] public DateTime Published { get; set; }
    [DataMember] public bool IsInstalled { get; set; }
    [DataMember] public bool IsUpgrade { get; set; }
}
