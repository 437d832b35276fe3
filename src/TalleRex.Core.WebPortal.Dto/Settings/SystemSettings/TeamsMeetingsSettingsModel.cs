/*
 * Holds tenant and client ids for meetings; UseExistingClientSecret starts true and ClientSecret
 * is marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class TeamsMeetingsSettingsModel
    {
        public string TenantId { get; set; }

        public string ClientId { get; set; }

        public bool UseExistingClientSecret { get; set; } = true;

        [WriteOnlySecret]
        public string ClientSecret { get; set; }
    }
}
