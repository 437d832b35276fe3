/*
 * One redirect URI entry for an automation client, with its own Id and a numeric ClientId.
 */
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Dto.AutomationIntegration
{
    public class AutomationClientRedirectUriUi
    {
        public int Id { get; set; }

        public int ClientId { get; set; }

        public string RedirectUri { get; set; } = string.Empty;
    }
}
