/*
 * Carries a set of boolean visibility and state flags plus a password and its confirmation; every
 * flag defaults to false, so callers must set each one they need.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class SecurityImprovementModel
    {
        public bool SecuritySaltedPasswordsVisible { get; set; }

        public bool SecurityCreateEncryptionVisible { get; set; }

        public bool SecurityBackupEncryptionVisible { get; set; }

        public bool SecurityConvertEncryptionVisible { get; set; }

        public bool SecurityConvertMoreFieldsVisible { get; set; }

        public bool ConvertMoreFieldsEnabled { get; set; }

        public bool SecurityConvertedEncryptionVisible { get; set; }

        /// <summary>
        /// Only PasswordString carries LocRequired, while both password properties carry
        /// WriteOnlySecret.
        /// </summary>
        [LocRequired]
        [WriteOnlySecret]
        public string PasswordString { get; set; }

        [WriteOnlySecret]
        public string ConfirmPasswordString { get; set; }

        public bool IsEncryptMoreFieldsRunning { get; set; }
    }
}
