/*
 * Keeps secret values out of settings models returned to the UI and decides what to write back on
 * save. The Hide methods blank a secret field and set its UseExisting flag when a value is stored.
 * Put and SetProxyPassword read those flags back on save. They either mark the secret as kept or
 * write the typed value. A SystemSettings key counts as stored when it has a non-empty value or
 * appears in UseExistingKeys.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings
{
    using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

    public static class SystemSecrets
    {
        private const string SmtpPassword = "SmtpPassword";

        /// <summary>
        /// Only null and "" count as absent, so a whitespace value counts as stored.
        /// </summary>
        public static bool Exists(string stored)
        {
            return !string.IsNullOrEmpty(stored);
        }

        /// <summary>
        /// Null settings give false. A key listed in UseExistingKeys counts as stored even when its
        /// value is empty, which is how Put marks a kept secret. The match ignores case.
        /// </summary>
        public static bool IsStored(SystemSettings settings, string key)
        {
            if (settings == null) return false;
            if (Exists(settings[key])) return true;

            var existingKeys = settings.UseExistingKeys;
            return existingKeys != null &&
                   existingKeys.Contains(key, StringComparer.OrdinalIgnoreCase);
        }

        // Writes one secret into the target settings: the placeholder keeps
        // whatever is stored, otherwise the typed value (may be empty).
        public static void Put(SystemSettings target, string key, bool useExisting, bool stored, string typed)
        {
            // Both conditions are needed. If useExisting is true but nothing is stored, the typed
            // value is written, so a null typed value becomes "".
            if (useExisting && stored)
            {
                target[key] = string.Empty;
                // The key is appended without checking for duplicates, so calling Put twice for
                // one key lists it twice.
                target.UseExistingKeys = (target.UseExistingKeys ?? Array.Empty<string>())
                    .Append(key)
                    .ToArray();
                return;
            }

            target[key] = typed ?? string.Empty;
        }

        public static void HideTwilio(TwilioSettingsModel model, SystemSettings stored)
        {
            model.AuthToken = string.Empty;
            // Reads the flag from the "TwilioAuthToken" key.
            model.UseExistingAuthToken = IsStored(stored, "TwilioAuthToken");
        }

        public static void HideTeamsMeetings(TeamsMeetingsSettingsModel model, SystemSettings stored)
        {
            model.ClientSecret = string.Empty;
            model.UseExistingClientSecret = IsStored(stored, "TeamsMeetingsClientSecret");
        }

        /// <summary>
        /// The app client secret is not looked up in stored. Its state comes from the caller
        /// through clientSecretStored. model.RefreshToken must be non-null.
        /// </summary>
        public static void HideSmtp(SmtpServerSettingsModel model, SystemSettings stored, bool clientSecretStored)
        {
            model.Password = string.Empty;
            model.UseExistingPassword = IsStored(stored, SmtpPassword);
            model.SendGridApiKey = string.Empty;
            model.UseExistingSendGridApiKey = IsStored(stored, SystemSettings.SmtpSendGridApiKey);

            model.RefreshToken.AppClientSecret = string.Empty;
            model.RefreshToken.UseExistingAppSecret = clientSecretStored;
        }

        public static void PutSmtpSecrets(SystemSettings target, SmtpServerSettingsModel model, SystemSettings stored)
        {
            // The password and the SendGrid key both go through Put. The refresh-token client
            // secret is not written here.
            Put(target, SmtpPassword, model.UseExistingPassword,
                IsStored(stored, SmtpPassword), model.Password);
            Put(target, SystemSettings.SmtpSendGridApiKey, model.UseExistingSendGridApiKey,
                IsStored(stored, SystemSettings.SmtpSendGridApiKey), model.SendGridApiKey);
        }

        // The client secret is stored by the auth flow that starts next.
        public static bool ShouldSaveSmtpClientSecret(RefreshTokenModel refreshToken)
        {
            // Same rule SmtpSettingsService.GetAuthProcessStartUrl applies before saving the
            // secret.
            return !refreshToken.UseExistingAppSecret && !string.IsNullOrWhiteSpace(refreshToken.AppClientSecret);
        }

        public static void HideProxy(ProxySettingsModel model, ProxySettings stored)
        {
            model.Password = string.Empty;
            // The flag is false whenever the stored proxy is missing or disabled, even if a
            // password is on record.
            model.UseExistingPassword = stored != null && stored.Enabled &&
                                        (stored.UseExistingPassword || Exists(stored.Password));
        }

        public static void SetProxyPassword(ProxySettings target, bool useExisting, string typed)
        {
            target.UseExistingPassword = useExisting;
            // When keeping the existing password, null is written instead of the typed text.
            // Otherwise a null typed value is stored as "".
            target.Password = useExisting ? null : typed ?? string.Empty;
        }

        public static void HideProxy(ProxyStepModel model, ProxySettings stored)
        {
            model.Password = string.Empty;
            // Same rule as the ProxySettingsModel overload, applied to the first-setup proxy step.
            model.UseExistingPassword = stored != null && stored.Enabled &&
                                        (stored.UseExistingPassword || Exists(stored.Password));
        }

        public static void HideRecaptcha(RecaptchaSettingsModel model, SystemSettings stored)
        {
            model.PrivateKey = string.Empty;
            // Reads the flag from the "RechaptchaPrivateKey" key as written.
            model.UseExistingPrivateKey = IsStored(stored, "RechaptchaPrivateKey");
        }
    }
}
