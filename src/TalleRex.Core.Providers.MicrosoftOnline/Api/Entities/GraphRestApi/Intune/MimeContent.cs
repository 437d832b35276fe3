/*
 * Holds a typed MIME payload for Graph, with its "@odata.type", its content type and the raw
 * bytes.
 */
using Microsoft.Graph;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class MimeContent    
    {
        [Newtonsoft.Json.JsonProperty("@odata.type")]
        public string OdataType { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Newtonsoft writes byte arrays as base64 strings and reads them back from base64.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("value")]
        public byte[] Value { get; set; }

    }
}
