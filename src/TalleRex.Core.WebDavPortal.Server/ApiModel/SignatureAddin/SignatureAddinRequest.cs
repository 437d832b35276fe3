/*
 * Carries a sender plus compose and coercion type values, all as strings.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureAddinRequest
{
    public string Sender { get; set; }

    public string ComposeType { get; set; }

    public string CoercionType { get; set; }
}
