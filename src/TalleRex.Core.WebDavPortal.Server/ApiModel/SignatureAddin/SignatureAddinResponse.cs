/*
 * Holds signature content plus one flag for blocking local signatures and one for enabling
 * signatures.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureAddinResponse
{
    public string SignatureContent { get; set; }

    public bool BlockLocalSignatures { get; set; }

    public bool SignatureEnabled { get; set; }
}
