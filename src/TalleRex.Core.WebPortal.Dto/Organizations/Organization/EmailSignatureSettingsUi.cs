/*
 * Signature settings with separate nullable signature ids for the default and reply signatures,
 * plus three behavior switches.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class EmailSignatureSettingsUi
{
    public bool AllowUserControl { get; set; }
    public int? SignatureId { get; set; }
    public int? ReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
    public bool AutoSignatureEnabled { get; set; }
}
