using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// Body of addPassword: {"passwordCredential": ...}.
    /// </summary>
    public class PasswordCredential2<T>
    {
        public PasswordCredential2(T passwordCredential)
        {
            PasswordCredential = passwordCredential;
        }

        [JsonProperty("passwordCredential")]
        public T PasswordCredential { get; set; }
    }
}
