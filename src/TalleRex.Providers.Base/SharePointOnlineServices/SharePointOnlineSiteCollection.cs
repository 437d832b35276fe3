using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.SharePointOnlineServices;

/// <summary>
/// A SharePoint Online site collection of an organization, with its owner and storage figures (in MB).
/// </summary>
public class SharePointOnlineSiteCollection : ServiceProviderItem
{
    public int OrganizationId { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string OwnerLogin { get; set; }
    public string OwnerName { get; set; }
    public string OwnerEmail { get; set; }
    public int? LocaleId { get; set; }
    public long Diskspace { get; set; }
    public long? MaxSiteStorage { get; set; }
    public long WarningStorage { get; set; }

    /// <summary>
    /// The item id of a site collection, derived from its URL alone (SharePoint Online keeps no
    /// integer id of ours), so that an id handed out with a listing finds the same site in a later
    /// call or another process: the first four bytes of the SHA-256 of the URL, lower-cased and
    /// without a trailing slash, as a non-negative int. An empty URL gives 0.
    /// </summary>
    public static int GetId(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return 0;

        var normalized = url.Trim().TrimEnd('/').ToLowerInvariant();
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(normalized));
        return BinaryPrimitives.ReadInt32LittleEndian(hash) & int.MaxValue;
    }
}
