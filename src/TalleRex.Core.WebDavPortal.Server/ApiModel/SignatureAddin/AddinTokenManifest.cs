/*
 * Nests a KeyValue of type and value strings inside an AddinTokenKey wrapper, the element type of
 * the manifest key arrays.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin
{
    public class AddinTokenKey
    {
        public KeyValue KeyValue { get; set; }
    }

    public class KeyValue
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
