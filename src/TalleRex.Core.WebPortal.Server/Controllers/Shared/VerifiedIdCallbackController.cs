using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    /// <summary>
    /// Receives callback notifications from Microsoft Entra Verified ID service.
    /// This is an anonymous endpoint - authentication is via the api-key header.
    /// </summary>
    [AllowAnonymous]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class VerifiedIdCallbackController : ControllerBaseExt
    {
        public VerifiedIdCallbackController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        /// <summary>
        /// Callback endpoint for issuance completion notifications.
        /// Called by Microsoft Entra Verified ID after a credential has been issued.
        /// </summary>
        /// <param name="request">The callback request body.</param>
        [HttpPost]
        [AllowAnonymous]
        public async Task Callback([FromBody] VerifiedIdCallbackRequest? request)
        {
            // The header is passed through without being checked here; a missing header becomes an
            // empty string, and deciding whether the key is valid is left to the proxy call.
            var apiKey = Request.Headers["api-key"].ToString();

            // State and status can both be null when the body is missing or malformed, and they
            // are still forwarded so the proxy can handle the call.
            await Proxies.MicrosoftOnlineOpen.VerifiedIdCallbackAsync(
                request?.State,
                apiKey,
                request?.RequestStatus);
        }

        /// <summary>
        /// Callback endpoint for presentation (verification) completion notifications.
        /// Called by Microsoft Entra Verified ID after a VC presentation completes.
        /// </summary>
        /// <param name="request">The callback request body.</param>
        [HttpPost]
        [AllowAnonymous]
        public async Task PresentationCallback([FromBody] VerifiedIdPresentationCallbackRequest? request)
        {
            // As with issuance callbacks, the key is read from the raw header, and a missing
            // header is forwarded as an empty string.
            var apiKey = Request.Headers["api-key"].ToString();

            // Extract face check match score if available
            double? faceMatchScore = request?.VerifiedCredentialsData?
                .FirstOrDefault(v => v.FaceCheck != null)?.FaceCheck?.MatchConfidenceScore;

            await Proxies.MicrosoftOnlineOpen.VerifiedIdPresentationCallbackAsync(
                request?.State,
                apiKey,
                request?.RequestStatus,
                faceMatchScore);
        }

        /// <summary>
        /// Property names follow the camelCase JSON sent by the credential service, and fields
        /// absent from the payload stay null.
        /// </summary>
        public class VerifiedIdCallbackRequest
        {
            [JsonPropertyName("requestStatus")]
            public string? RequestStatus { get; set; }

            [JsonPropertyName("state")]
            public string? State { get; set; }
        }

        public class VerifiedIdPresentationCallbackRequest
        {
            [JsonPropertyName("requestStatus")]
            public string? RequestStatus { get; set; }

            [JsonPropertyName("state")]
            public string? State { get; set; }

            /// <summary>
            /// This stays null when the presentation carries no credential data, and the face-score
            /// lookup above handles that.
            /// </summary>
            [JsonPropertyName("verifiedCredentialsData")]
            public VerifiedIdPresentationVerifiedData[]? VerifiedCredentialsData { get; set; }
        }

        public class VerifiedIdPresentationVerifiedData
        {
            [JsonPropertyName("faceCheck")]
            public VerifiedIdFaceCheckData? FaceCheck { get; set; }
        }

        public class VerifiedIdFaceCheckData
        {
            [JsonPropertyName("matchConfidenceScore")]
            public double? MatchConfidenceScore { get; set; }
        }
    }
}
