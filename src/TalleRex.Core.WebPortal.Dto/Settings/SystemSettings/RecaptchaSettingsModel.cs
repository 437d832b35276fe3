/*
 * Holds reCAPTCHA keys and limits; UseExistingPrivateKey starts true, PrivateKey is marked
 * WriteOnlySecret, and FailedAttempts and RememberMinutes default to zero.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class RecaptchaSettingsModel
    {
        public bool EnableRecaptcha { get; set; }

        public string PublicKey { get; set; }

        public bool UseExistingPrivateKey { get; set; } = true;

        [WriteOnlySecret]
        public string PrivateKey { get; set; }

        public int FailedAttempts { get; set; }

        public int RememberMinutes { get; set; }
    }
}
