/*
 * Bundles the data for a documentation confirmation: requester, type, owner, value, tags, comment
 * and IP address, an expiry flag, the optional review outcome and a token download flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class DocConfirmModel
{
    public bool IsExpired { get; set; }

    public string User { get; set; } = string.Empty;

    public string Type { get; set; } = string.Empty;

    public string Owner { get; set; } = string.Empty;

    public string Value { get; set; } = string.Empty;

    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();

    public string Comment { get; set; } = string.Empty;

    public string IPAddress { get; set; } = string.Empty;

    /// <summary>
    /// The three review fields are nullable, so an unreviewed item can be told apart from a review
    /// whose ReviewedResult is false.
    /// </summary>
    public DateTime? ReviewedAt { get; set; }

    public string? ReviewedBy { get; set; }

    public bool? ReviewedResult { get; set; }
    public string? Id { get; set; }
    public string? Password { get; set; }
    public bool IsTokenDownloadAllowed { get; set; }
}
