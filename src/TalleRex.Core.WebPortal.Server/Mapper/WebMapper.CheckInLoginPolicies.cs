/*
 * Converts between the string-keyed UserSettings store and typed settings models for the check-in
 * policy, the JWT auth policy, Microsoft account login and verified-ID login. Reading builds a
 * model by looking up one key per property, and each lookup is passed to Safe as a lambda, often
 * with a fallback string for a missing key. Writing runs in two steps. Construct first builds a
 * new UserSettings with every handled key serialized to a string. Then the Mapperly-generated
 * FillUserSettingsTypeCore copies whatever else the generator can match onto that same instance.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Users;
using Riok.Mapperly.Abstractions;
using System;
using System.Linq;
using System.Security;


namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Missing keys fall back to fixed defaults. WorkWeekStartsOn uses "1" (Monday), and any
        /// number outside DayOfWeek also gives Monday, so "9" becomes Monday while "0" becomes
        /// Sunday. WorkWeekStartTime uses "00:00:00", the reminder wait uses 30, and
        /// EscalationDelayMinutes uses "00:15:00", which parses to a 15-minute TimeSpan.
        /// MinUtilizationRate becomes 0 when ToInt yields null. The ID lists are split from one
        /// stored string and each item goes through ParseInt.
        /// </summary>
        public static CheckInPolicyUi ToCheckInPolicyUi(UserSettings source)
        {
            // A null settings object maps to a null model instead of throwing.
            if (source is null)
            {
                return null;
            }
            return new CheckInPolicyUi
            {
                PolicyEnabled = Safe(() => source[UserSettings.CHECK_IN_POLICY_ENABLED].ToBooleanCc()),
                MaxTimePerDay = Safe(() => new DateTimeOffset(source[UserSettings.CHECK_IN_POLICY_MAX_TIME_PER_DAY].ToDateTime())),
                LunchScheduleType = Safe(() => source[UserSettings.CHECK_IN_POLICY_LUNCH_SCHEDULE_TYPE].ToString()),
                VacationScheduleType = Safe(() => source[UserSettings.CHECK_IN_POLICY_VACATION_SCHEDULE_TYPE].ToString()),
                PersonalTimeChargeCode = Safe(()=> source[UserSettings.CHECK_IN_POLICY_PERSONAL_TIME_CHARGE_CODE].ToString()),
                PersonalTimeWorkType = Safe(()=> source[UserSettings.CHECK_IN_POLICY_PERSONAL_TIME_WORK_TYPE].ToString()),
                MinUtilizationRate = Safe(()=> source[UserSettings.CHECK_IN_POLICY_MIN_UTILIZATION_RATE].ToInt()?? 0),
                NotificationRecipients = Safe(()=> source[UserSettings.CHECK_IN_POLICY_NOTIFICATION_RECIPIENTS].ToString()),
                Administrators = Safe(() => source[UserSettings.CHECK_IN_POLICY_ADMINISTRATORS].ToIdsFromString().ToArray(x => ParseInt(x))),
                Authorizers = Safe(() => source[UserSettings.CHECK_IN_POLICY_AUTHORIZERS].ToIdsFromString().ToArray(x => ParseInt(x))),
                PtoAuthorizers = Safe(() => source[UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS].ToIdsFromString().ToArray(x => ParseInt(x))),
                WorkWeekStartsOn = Safe(() => !Enum.IsDefined(typeof(DayOfWeek), int.Parse(source[UserSettings.CHECK_IN_POLICY_WORK_WEEK_STARTS_ON] ?? "1")) ? DayOfWeek.Monday : (DayOfWeek)int.Parse(source[UserSettings.CHECK_IN_POLICY_WORK_WEEK_STARTS_ON] ?? "1")),
                WorkWeekStartTime = Safe(() => TimeSpan.Parse(source[UserSettings.CHECK_IN_POLICY_WORK_WEEK_START_TIME] ?? "00:00:00")),
                EnableCheckOutReminder = Safe(() => source[UserSettings.CHECK_IN_POLICY_ENABLE_CHECKOUT_REMINDER].ToBooleanCc()),
                AllowEmojiReactionAsResponse = Safe(() => source[UserSettings.CHECK_IN_POLICY_ALLOW_EMOJI_REACTION_AS_RESPONSE].ToBooleanCc()),
                EnableMissedCheckInNotification = Safe(() => source[UserSettings.CHECK_IN_POLICY_ENABLE_MISSED_CHECK_IN_NOTIFICATION].ToBooleanCc()),
                CheckInReminderResponseWaitTimeMinutes = Safe(() => int.Parse(source[UserSettings.CHECK_IN_POLICY_CHECK_IN_REMINDER_RESPONSE_WAIT_TIME_MINUTES] ?? "30")),
                EscalationDelayMinutes = Safe(() => TimeSpan.Parse(source[UserSettings.CHECK_IN_POLICY_ESCALATION_DELAY_MINUTES] ?? "00:15:00")),
                TelriVanEscalationAuthorizers = Safe(() => source[UserSettings.CHECK_IN_POLICY_TELRIVAN_ESCALATION_AUTHORIZERS].ToIdsFromString().ToArray(x => ParseInt(x))),
            };
        }

        /// <summary>
        /// Construct must run before the fill step. FillUserSettingsTypeCore returns void and
        /// writes into an existing target, so it cannot create one.
        /// </summary>
        public static UserSettings ToUserSettings(this CheckInPolicyUi source)
        {
            if (source is null)
            {
                return null;
            }
            var target = Construct(source);

            FillUserSettingsTypeCore(source, target);

            return target;
        }
        /// <summary>
        /// Every property listed here is excluded from the generated mapping because Construct
        /// already writes it as a key. PolicyEnabled is not listed. A property added to
        /// CheckInPolicyUi without being listed here becomes a candidate for the generator.
        /// </summary>
        [MapperIgnoreSource(nameof(CheckInPolicyUi.MaxTimePerDay))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.LunchScheduleType))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.VacationScheduleType))]

        [MapperIgnoreSource(nameof(CheckInPolicyUi.Administrators))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.Authorizers))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.PtoAuthorizers))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.NotificationRecipients))]

        [MapperIgnoreSource(nameof(CheckInPolicyUi.PersonalTimeChargeCode))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.PersonalTimeWorkType))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.WorkWeekStartsOn))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.WorkWeekStartTime))]

        [MapperIgnoreSource(nameof(CheckInPolicyUi.MinUtilizationRate))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.EnableCheckOutReminder))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.AllowEmojiReactionAsResponse))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.EnableMissedCheckInNotification))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.CheckInReminderResponseWaitTimeMinutes))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.EscalationDelayMinutes))]
        [MapperIgnoreSource(nameof(CheckInPolicyUi.TelriVanEscalationAuthorizers))]

        [UserMapping(Default = true)]
        private static partial void FillUserSettingsTypeCore(CheckInPolicyUi source, UserSettings target);

        /// <summary>
        /// Each value is stored in a form the reader parses back. WorkWeekStartsOn is stored as its
        /// number, so Wednesday becomes "3". The TimeSpans use the invariant "c" format, so 15
        /// minutes becomes "00:15:00", which TimeSpan.Parse accepts. MaxTimePerDay uses the
        /// culture-dependent general "g" date format. The string fields other than
        /// NotificationRecipients store an empty string instead of null.
        /// </summary>
        private static UserSettings Construct(CheckInPolicyUi src) => new UserSettings
        {
            [UserSettings.CHECK_IN_POLICY_ENABLED] = src.PolicyEnabled.ToStringCc(),
            [UserSettings.CHECK_IN_POLICY_MAX_TIME_PER_DAY] = src.MaxTimePerDay.ToString("g"),
            [UserSettings.CHECK_IN_POLICY_MIN_UTILIZATION_RATE] = src.MinUtilizationRate.ToString(),
            [UserSettings.CHECK_IN_POLICY_LUNCH_SCHEDULE_TYPE] = src.LunchScheduleType ?? string.Empty,
            [UserSettings.CHECK_IN_POLICY_VACATION_SCHEDULE_TYPE] = src.VacationScheduleType ?? string.Empty,
            [UserSettings.CHECK_IN_POLICY_PERSONAL_TIME_CHARGE_CODE] = src.PersonalTimeChargeCode ?? string.Empty,
            [UserSettings.CHECK_IN_POLICY_PERSONAL_TIME_WORK_TYPE] = src.PersonalTimeWorkType ?? string.Empty,
            [UserSettings.CHECK_IN_POLICY_ADMINISTRATORS] = src.Administrators.ToStringFromIds(),
            [UserSettings.CHECK_IN_POLICY_AUTHORIZERS] = src.Authorizers.ToStringFromIds(),
            [UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS] = src.PtoAuthorizers.ToStringFromIds(),
            [UserSettings.CHECK_IN_POLICY_NOTIFICATION_RECIPIENTS] = src.NotificationRecipients,
            [UserSettings.CHECK_IN_POLICY_WORK_WEEK_STARTS_ON] = ((int)src.WorkWeekStartsOn).ToString(),
            [UserSettings.CHECK_IN_POLICY_WORK_WEEK_START_TIME] = src.WorkWeekStartTime.ToString("c"),
            [UserSettings.CHECK_IN_POLICY_ENABLE_CHECKOUT_REMINDER] = src.EnableCheckOutReminder.ToStringCc(),
            [UserSettings.CHECK_IN_POLICY_ALLOW_EMOJI_REACTION_AS_RESPONSE] = src.AllowEmojiReactionAsResponse.ToStringCc(),
            [UserSettings.CHECK_IN_POLICY_ENABLE_MISSED_CHECK_IN_NOTIFICATION] = src.EnableMissedCheckInNotification.ToStringCc(),
            [UserSettings.CHECK_IN_POLICY_CHECK_IN_REMINDER_RESPONSE_WAIT_TIME_MINUTES] = src.CheckInReminderResponseWaitTimeMinutes.ToString(),
            [UserSettings.CHECK_IN_POLICY_ESCALATION_DELAY_MINUTES] = src.EscalationDelayMinutes.ToString("c"),
            [UserSettings.CHECK_IN_POLICY_TELRIVAN_ESCALATION_AUTHORIZERS] = src.TelriVanEscalationAuthorizers.ToStringFromIds()
        };


        /// <summary>
        /// Default = false keeps this method from becoming Mapperly's default mapping for this type
        /// pair. Missing keys give an empty secret, the fixed issuer and audience names, 60 minutes
        /// for the access token and 7 days for the refresh token. A present but non-numeric
        /// expiration reaches int.Parse inside the Safe lambda.
        /// </summary>
        [UserMapping(Default = false)]
        public static JwtAuthPolicyUi ToJwtAuthPolicyUi(UserSettings source)
        {
            if (source is null)
            {
                return null;
            }
            return new JwtAuthPolicyUi
            {
                PolicyEnabled = Safe(()=> source[UserSettings.JWT_AUTH_POLICY_ENABLED].ToBooleanCc()),
                SecretKey = Safe(()=> source[UserSettings.JWT_AUTH_POLICY_SECRET_KEY] ?? string.Empty),
                Issuer = Safe(()=> source[UserSettings.JWT_AUTH_POLICY_ISSUER] ?? "TalleRex.EnterpriseServer"),
                Audience = Safe(()=> source[UserSettings.JWT_AUTH_POLICY_AUDIENCE] ?? "TalleRex.Clients"),
                AccessTokenExpirationMinutes = Safe(()=> int.Parse(source[UserSettings.JWT_AUTH_POLICY_ACCESS_TOKEN_EXPIRATION_MINUTES] ?? "60")),
                RefreshTokenExpirationDays = Safe(()=> int.Parse(source[UserSettings.JWT_AUTH_POLICY_REFRESH_TOKEN_EXPIRATION_DAYS] ?? "7")),
            };
        }


        /// <summary>
        /// Same two-step build as the check-in policy: keys from Construct first, then generated
        /// copying into the same target.
        /// </summary>
        public static UserSettings ToUserSettings(this JwtAuthPolicyUi source)
        {
            if (source is null)
            {
                return null;
            }
            var target = Construct(source);

            FillUserSettingsTypeCore(source, target);

            return target;
        }

        /// <summary>
        /// No source property is ignored here, so the generator may map any JwtAuthPolicyUi
        /// property it can match on UserSettings. It does so after Construct has filled the keys.
        /// </summary>
        [UserMapping(Default = true)]
        private static partial void FillUserSettingsTypeCore(JwtAuthPolicyUi source, UserSettings target);

        /// <summary>
        /// A null issuer or audience is replaced with the same default the reader uses. Saving a
        /// model with nulls therefore reads back as those defaults.
        /// </summary>
        private static UserSettings Construct(JwtAuthPolicyUi src) => new()
        {
            [UserSettings.JWT_AUTH_POLICY_ENABLED] = src.PolicyEnabled.ToStringCc(),
            [UserSettings.JWT_AUTH_POLICY_SECRET_KEY] = src.SecretKey ?? string.Empty,
            [UserSettings.JWT_AUTH_POLICY_ISSUER] = src.Issuer ?? "TalleRex.EnterpriseServer",
            [UserSettings.JWT_AUTH_POLICY_AUDIENCE] = src.Audience ?? "TalleRex.Clients",
            [UserSettings.JWT_AUTH_POLICY_ACCESS_TOKEN_EXPIRATION_MINUTES] = src.AccessTokenExpirationMinutes.ToString(),
            [UserSettings.JWT_AUTH_POLICY_REFRESH_TOKEN_EXPIRATION_DAYS] = src.RefreshTokenExpirationDays.ToString(),
        };




        /// <summary>
        /// Enabled and UseSsoLogin are false when their key is empty or whitespace, without any
        /// parsing. Otherwise the value must be a valid bool.Parse string such as "True" or
        /// "false". A value like "yes" throws FormatException inside the Safe lambda. The string
        /// fields are returned exactly as stored, null included.
        /// </summary>
        [UserMapping(Default = false)]
        public static MsAccountLoginSettingsUi ToMsAccountLoginSettingsUi(this UserSettings source)
        {
            if (source is null)
            {
                return null;
            }
            return new MsAccountLoginSettingsUi
            {
                Enabled = Safe(() => !string.IsNullOrWhiteSpace(source[UserSettings.EXTERNAL_LOGIN_MS_ENABLED]) && bool.Parse(source[UserSettings.EXTERNAL_LOGIN_MS_ENABLED])),
                TenantId = Safe(() => source[UserSettings.EXTERNAL_LOGIN_MS_TENANT_ID]),
                RedirectUri = Safe(() => source[UserSettings.EXTERNAL_LOGIN_MS_REDIRECT_URL]),
                ClientId = Safe(() => source[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_ID]),
                ClientSecret = Safe(() => source[UserSettings.EXTERNAL_LOGIN_MS_CLIENT_SECRET]),
                ContextId = Safe(() => source[UserSettings.EXTERNAL_LOGIN_MS_AUTH_CONTEXT_ID]),
                UseSsoLogin = Safe(() => !string.IsNullOrWhiteSpace(source[UserSettings.EXTERNAL_LOGIN_MS_USE_SSO_LOGIN]) && bool.Parse(source[UserSettings.EXTERNAL_LOGIN_MS_USE_SSO_LOGIN]))
            };
        }

        /// <summary>
        /// Generated fill for the Microsoft login model. It has no ignore list, so it maps any
        /// matching property onto the target built by Construct.
        /// </summary>
        [UserMapping(Default = true)]
        private static partial void FillUserSettingsTypeCore(MsAccountLoginSettingsUi source, UserSettings target);
        /// <summary>
        /// Construct has to create the target first because the fill method only writes into an
        /// existing instance.
        /// </summary>
        public static UserSettings ToUserSettings(this MsAccountLoginSettingsUi source)
        {
            if (source is null)
            {
                return null;
            }
            var target = Construct(source);

            FillUserSettingsTypeCore(source, target);

            return target;
        }
        /// <summary>
        /// When Enabled is false, the tenant, redirect, client id and secret keys are written as
        /// null. Disabling the login therefore blanks those stored values instead of keeping them.
        /// The secret is trimmed when saved, and a null secret is saved as an empty string.
        /// UseSsoLogin and ContextId are written whatever Enabled is, and a blank ContextId is
        /// stored as null.
        /// </summary>
        private static UserSettings Construct(MsAccountLoginSettingsUi src) => new UserSettings
        {
            [UserSettings.EXTERNAL_LOGIN_MS_ENABLED] = src.Enabled.ToStringCc(),
            [UserSettings.EXTERNAL_LOGIN_MS_TENANT_ID] = src.Enabled ? src.TenantId : null,
            [UserSettings.EXTERNAL_LOGIN_MS_REDIRECT_URL] = src.Enabled ? src.RedirectUri : null,
            [UserSettings.EXTERNAL_LOGIN_MS_CLIENT_ID] = src.Enabled ? src.ClientId : null,
            [UserSettings.EXTERNAL_LOGIN_MS_CLIENT_SECRET] = src.Enabled ? (src.ClientSecret ?? string.Empty).Trim() : null,
            [UserSettings.EXTERNAL_LOGIN_MS_USE_SSO_LOGIN] = src.UseSsoLogin.ToStringCc(),
            [UserSettings.EXTERNAL_LOGIN_MS_AUTH_CONTEXT_ID] = string.IsNullOrWhiteSpace(src.ContextId) ? null : src.ContextId
        };

        /// <summary>
        /// Enabled and DisableFaceCheck follow the same rule as the Microsoft login flags. A blank
        /// key means false, and any other value must be a valid bool.Parse string. The other
        /// properties copy the stored strings as they are, null included.
        /// </summary>
        [UserMapping(Default = false)]
        public static VerifiedIdSettingsUi ToVerifiedIdSettingsUi(UserSettings source)
        {
            if (source is null)
            {
                return null;
            }
            return new VerifiedIdSettingsUi
            {
                Enabled = Safe(() => !string.IsNullOrWhiteSpace(source[UserSettings.VERIFIED_ID_ENABLED]) && bool.Parse(source[UserSettings.VERIFIED_ID_ENABLED])),
                TenantId = Safe(() => source[UserSettings.VERIFIED_ID_TENANT_ID]),
                ClientId = Safe(() => source[UserSettings.VERIFIED_ID_CLIENT_ID]),
                ClientSecret = Safe(() => source[UserSettings.VERIFIED_ID_CLIENT_SECRET]),
                IssuerDid = Safe(() => source[UserSettings.VERIFIED_ID_ISSUER_DID]),
                CredentialType = Safe(() => source[UserSettings.VERIFIED_ID_CREDENTIAL_TYPE]),
                ManifestUrl = Safe(() => source[UserSettings.VERIFIED_ID_MANIFEST_URL]),
                CallbackBaseUrl = Safe(() => source[UserSettings.VERIFIED_ID_CALLBACK_BASE_URL]),
                DisableFaceCheck = Safe(() => !string.IsNullOrWhiteSpace(source[UserSettings.VERIFIED_ID_DISABLE_FACE_CHECK]) && bool.Parse(source[UserSettings.VERIFIED_ID_DISABLE_FACE_CHECK]))
            };
        }
    }
}
