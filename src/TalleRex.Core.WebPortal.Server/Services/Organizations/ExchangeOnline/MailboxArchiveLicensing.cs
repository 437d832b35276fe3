using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

/// <summary>
/// Archiv-Lizenzzustand eines Postfachs. Ein Feld ist <c>null</c>, wenn der Zustand nicht bestimmt werden kann.
/// </summary>
public sealed record MailboxArchiveLicense(bool? ArchiveIncluded, bool? AutoExpandingArchiveIncluded, string? LicenseNames)
{
    /// <summary>Zustand, wenn die Lizenzen keine Aussage erlauben — siehe <see cref="MailboxArchiveLicensing.Evaluate"/>.</summary>
    public static readonly MailboxArchiveLicense Unknown = new(null, null, null);
}

/// <summary>
/// Leitet aus den Lizenzen eines Benutzers ab, ob ein Archiv bzw. ein automatisch erweiterbares Archiv enthalten ist.
/// </summary>
public static class MailboxArchiveLicensing
{
    /// <summary>
    /// Returns Unknown for null or empty input, and whenever the licenses cannot prove the archive
    /// state.
    /// </summary>
    public static MailboxArchiveLicense Evaluate(IReadOnlyCollection<O365UserLicense>? licenses)
    {
        if (licenses == null || licenses.Count == 0) return MailboxArchiveLicense.Unknown;

        // Only licenses with at least one resource group count as paid. This also guarantees
        // ResourceGroups is non-null for every later HasGroup call.
        var paid = licenses.Where(l => l.ResourceGroups is { Count: > 0 }).ToList();
        // Without a Root group on any paid license, nothing can be said about the archive.
        if (!paid.Any(l => HasGroup(l, O365ResourceGroups.Root))) return MailboxArchiveLicense.Unknown;
        // A license without groups whose name contains EXCHANGE (any case) might grant an archive
        // that cannot be seen here, so the result stays Unknown.
        if (licenses.Any(l => l.ResourceGroups is not { Count: > 0 } && (l.Name ?? string.Empty).Contains("EXCHANGE", StringComparison.OrdinalIgnoreCase))) return MailboxArchiveLicense.Unknown;

        // Names come only from Root licenses. They are trimmed, blanks are dropped, and duplicates
        // are removed ignoring case, so "E3", " e3" gives "E3".
        var licenseNames = string.Join(", ", paid.Where(l => HasGroup(l, O365ResourceGroups.Root)).Select(l => l.Name?.Trim()).Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.OrdinalIgnoreCase));

        // An empty name list becomes null, so the record never carries an empty string.
        return new MailboxArchiveLicense(
            ArchiveIncluded: paid.Any(l => HasGroup(l, O365ResourceGroups.ExchangeArchive)),
            AutoExpandingArchiveIncluded: paid.Any(l => HasGroup(l, O365ResourceGroups.ExchangeArchiveAddOn)),
            string.IsNullOrEmpty(licenseNames) ? null : licenseNames);
    }

    /// <summary>
    /// Groups are matched by the enum member's name, ignoring case. Renaming an enum member changes
    /// matching.
    /// </summary>
    private static bool HasGroup(O365UserLicense license, O365ResourceGroups group)
        => license.ResourceGroups.Any(g => string.Equals(g.Name, group.ToString(), StringComparison.OrdinalIgnoreCase));
}
