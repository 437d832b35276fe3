/*
 * Describes an automation client: its string ClientId, secret and secret-exists flag, redirect
 * URIs, provider and active state.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.AutomationIntegration
{
    public class AutomationClientUi
    {
        /// <summary>
        /// This numeric row id is separate from the string ClientId below.
        /// </summary>
        public int Id { get; set; }

        public string ClientId { get; set; } = string.Empty;

        [WriteOnlySecret]
        public string ClientSecret { get; set; } = string.Empty;

        public bool ClientSecretExists { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add entries without first checking for null.
        /// </summary>
        public List<AutomationClientRedirectUriUi> RedirectUris { get; set; } = new List<AutomationClientRedirectUriUi>();

        public AutomationConnectorProviderUi Provider { get; set; }
        public bool IsActive { get; set; }
    }
}
