/*
 * Holds tenant, client and account names for token setup; UseExistingAppSecret starts true and
 * AppClientSecret is marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class RefreshTokenModel
    {
        public string TenantId {get; set; }

        public string AppClientId { get; set; }

        public bool UseExistingAppSecret { get; set; } = true;

        [WriteOnlySecret]
        public string AppClientSecret { get; set; }

        public string AccountName { get; set; }
    }
}
