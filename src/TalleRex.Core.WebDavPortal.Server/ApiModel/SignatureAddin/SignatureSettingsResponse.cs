/*
 * Holds two integer signature ids, one of them named for replies, plus two boolean flags.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureSettingsResponse
{
    public int SignatureId { get; set; }
    public int ReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
    public bool AutoSignature { get; set; }
}
