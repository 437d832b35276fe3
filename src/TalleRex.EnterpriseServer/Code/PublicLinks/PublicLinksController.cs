using System.Security.Cryptography;
using System.Text;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.PublicLinks;

/// <summary>
/// Tells the anonymous public-link page (<c>/x/{code}</c>) what a link opens, and logs each opening of a known link
/// with the visitor's address.
/// </summary>
public class PublicLinksController : IPublicLinksController
{
    private readonly EnterpriseServerContext _db;

    public PublicLinksController(EnterpriseServerContext db)
    {
        _db = db;
    }

    /// <summary>
    /// The lookup hash of a link code, kept in <see cref="PublicLinksEntity.LinkHash"/>: hex SHA-256, which fits the
    /// column's 64 characters. The services that create public links store it beside the link.
    /// </summary>
    internal static string HashLink(string linkCode) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(linkCode.Trim())));

    public PublicLinkTypeResponse GetPublicLinkType(string link, string ipAddress)
    {
        if (string.IsNullOrWhiteSpace(link))
            return new PublicLinkTypeResponse { Error = "No link was given." };

        var code = link.Trim();
        var hash = HashLink(code);
        // The hash index isn't unique: the row whose link is this code (or a URL ending in it) wins, the newest first
        // (ordered here: SQLite can't order by a DateTimeOffset).
        var entity = _db.PublicLinks
            .Where(l => l.LinkHash == hash)
            .AsEnumerable()
            .OrderByDescending(l => l.CreatedDate)
            .FirstOrDefault(l => l.Link == code || (l.Link ?? "").EndsWith("/" + code, StringComparison.Ordinal));

        if (entity == null)
            return new PublicLinkTypeResponse { Error = "The link was not found." };

        _db.PublicLinksHistory.Add(new PublicLinksHistoryEntity
        {
            PublicLinkId = entity.Id,
            VisitTime = DateTime.UtcNow,
            IpAddress = Truncate(ipAddress ?? "", 45),
        });
        _db.SaveChanges();

        if (entity.ExpirationDate <= DateTimeOffset.UtcNow)
            return new PublicLinkTypeResponse { IsExpired = true, Error = "The link has expired." };

        if (!Enum.IsDefined(typeof(PublicLinkType), entity.LinkType))
            return new PublicLinkTypeResponse { Error = $"The link's type {entity.LinkType} is unknown." };

        return new PublicLinkTypeResponse { Succeeded = true, PublicLinkType = (PublicLinkType)entity.LinkType };
    }

    private static string Truncate(string value, int length) => value.Length > length ? value[..length] : value;
}
