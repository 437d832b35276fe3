using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// Body of removePassword: {"keyId": ...}.
    /// </summary>
    public class KeyId<T>
    {
        public KeyId(T keyId)
        {
            Value = keyId;
        }

        [JsonProperty("keyId")]
        public T Value { get; set; }
    }
}
