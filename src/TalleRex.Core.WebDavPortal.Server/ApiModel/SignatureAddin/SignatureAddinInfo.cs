/*
 * Holds one signature's integer id, name and content; SignaturesAddinResponse returns arrays of
 * these.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin;

public class SignatureAddinInfo
{
    public int SignatureId { get; set; }

    public string SignatureName { get; set; }

    public string SignatureContent { get; set; }
}
