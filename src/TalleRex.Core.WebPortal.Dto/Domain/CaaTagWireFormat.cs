/*
 * Converts between CaaTagType and the lowercase tag text used in CAA DNS records, in both
 * directions.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public static class CaaTagWireFormat
{
    /// <summary>
    /// Maps each of the four known tags to its lowercase text; any other enum value falls back to
    /// issue.
    /// </summary>
    public static string ToWireTag(CaaTagType tag)
    {
        return tag switch
        {
            CaaTagType.Issue => "issue",
            CaaTagType.Issuewild => "issuewild",
            CaaTagType.Iodef => "iodef",
            CaaTagType.Issuemail => "issuemail",
            _ => "issue"
        };
    }

    /// <summary>
    /// Trims and lowercases the input, so " IssueWild " yields Issuewild; null, empty and unknown
    /// text all fall back to Issue, because the null-conditional call leaves null for the discard
    /// arm.
    /// </summary>
    public static CaaTagType Parse(string? wireTag)
    {
        return wireTag?.Trim().ToLowerInvariant() switch
        {
            "issue" => CaaTagType.Issue,
            "issuewild" => CaaTagType.Issuewild,
            "iodef" => CaaTagType.Iodef,
            "issuemail" => CaaTagType.Issuemail,
            _ => CaaTagType.Issue,
        };
    }
}
