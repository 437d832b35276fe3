/*
 * Lists AddinTokenKey entries together with the audience strings that are allowed.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin
{
    public class SignatureAddinTokenManifest
    {
        public AddinTokenKey[] Keys { get; set; }
        public string[] AllowedAudiences { get; set; }
    }
}
