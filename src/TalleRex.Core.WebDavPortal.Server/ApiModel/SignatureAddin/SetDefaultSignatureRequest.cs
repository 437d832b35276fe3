/*
 * Pairs a sender string with an integer signature id.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SetDefaultSignatureRequest
{
    public string Sender { get; set; }

    public int SignatureId { get; set; }
}
