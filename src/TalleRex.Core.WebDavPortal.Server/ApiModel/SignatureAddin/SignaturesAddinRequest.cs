/*
 * Carries a sender, a personal flag, and integer Start and Count values.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignaturesAddinRequest
{
    public string Sender { get; set; }

    public bool IsPersonal { get; set; }

    public int Start { get; set; }

    public int Count { get; set; }
}
