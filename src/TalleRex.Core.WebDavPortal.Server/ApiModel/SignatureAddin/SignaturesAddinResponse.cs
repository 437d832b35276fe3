/*
 * Returns an array of SignatureAddinInfo items with a separate integer Total.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignaturesAddinResponse
{
    public SignatureAddinInfo[] Signatures { get; set; }

    public int Total { get; set; }
}
