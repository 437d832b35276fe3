/*
 * Answers a public link lookup with success, the link type when known, expiry and an error text.
 */
namespace TalleRex.Core.WebPortal.Dto.PublicLinks;

public class PublicLinkTypeResponseUi
{
    public bool Succeeded { get; set; }
    public PublicLinkType? PublicLinkType { get; set; }
    public bool IsExpired { get; set; }
    public string Error { get; set; }
}
