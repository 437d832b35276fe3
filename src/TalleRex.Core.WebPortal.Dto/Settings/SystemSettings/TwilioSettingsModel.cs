/*
 * Holds the account SID, the sender number and the auth token; UseExistingAuthToken starts true
 * and AuthToken is marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class TwilioSettingsModel
    {
        public string AccountSid { get; set; }

        public bool UseExistingAuthToken { get; set; } = true;

        [WriteOnlySecret]
        public string AuthToken { get; set; }

        public string PhoneFrom { get; set; }
    }
}
