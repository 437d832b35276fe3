/*
 * Wraps a single string property named AmUrl and nothing else.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin
{
    public class SignatureAddinTokenContext
    {
        public string AmUrl { get; set; }
    }
}
