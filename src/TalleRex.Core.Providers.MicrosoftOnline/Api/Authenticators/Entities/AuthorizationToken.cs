/*
 * Holds a token response read from JSON and derives its expiry by adding the expires_in seconds to
 * the moment the object was constructed.
 */
using System;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities
{
    public class AuthorizationToken
    {
        private readonly DateTimeOffset _createDateTime;

        public AuthorizationToken()
        {
            _createDateTime = DateTimeOffset.Now;
        }

        [JsonProperty("access_token")]
        public string Token { get; set; }
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }
        public string Scope { get; set; }

        /// <summary>
        /// Counted from construction, not from issue: ExpiresIn 3600 gives construction time plus
        /// one hour, and 0 gives the construction time itself.
        /// </summary>
        public DateTimeOffset ExpirationDateTime => _createDateTime.AddSeconds(ExpiresIn);
    }
}
