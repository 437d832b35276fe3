/*
 * Carries SMTP, OAuth and SendGrid sending settings together with the selected email type. The
 * three UseExisting flags start true, RefreshToken starts as a fresh nested model, and SmtpPort
 * and MaxConnections are nullable so an unset value stays distinct from zero.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class SmtpServerSettingsModel
    {
        /// <summary>
        /// Expression-bodied and static, so every read returns the same constant string with no
        /// instance needed.
        /// </summary>
        public static string SmtpOAuthSessionKey => "SmtpOAuthSessionKey";

        public string SmtpServer { get; set; }

        public int? SmtpPort { get; set; }

        public bool UseAuthentication { get; set; }

        public string UserName { get; set; }

        public bool UseExistingPassword { get; set; } = true;

        [WriteOnlySecret]
        public string Password { get; set; }

        public bool UseSsl { get; set; }

        public int? MaxConnections { get; set; }

        // xOAuth
        public bool OAuthEnabled { get; set; }

        public RefreshTokenModel RefreshToken { get; set; } = new RefreshTokenModel();

        [LocEmail]
        public string FromEmailAddress { get; set; }

        public bool UseExistingSendGridApiKey { get; set; } = true;

        [WriteOnlySecret]
        public string SendGridApiKey { get; set; }

        public SystemSettingsEmailType EmailSettingsType { get; set; }
    }
}
