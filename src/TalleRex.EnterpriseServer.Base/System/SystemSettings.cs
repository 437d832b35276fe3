namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One named group of system settings (e.g. "SmtpSettings"): name/value pairs kept in
/// <see cref="SettingsArray"/> and read or written by name through the indexer. The constants name
/// the settings groups and the keys inside them; each constant's value is its own name.
/// </summary>
public class SystemSettings
{
    public const string AccountResetPasswordLink = "AccountResetPasswordLink";
    public const string AccountSettings = "AccountSettings";
    public const string AuditLogBatchPauseMs = "AuditLogBatchPauseMs";
    public const string AuditLogBatchSize = "AuditLogBatchSize";
    public const string AuditLogDbSuffix = "AuditLogDbSuffix";
    public const string AuditLogSettings = "AuditLogSettings";
    public const string BackupSettings = "BackupSettings";
    public const string Country = "Country";
    public const string Culture = "Culture";
    public const string GoogleAccountId = "GoogleAccountId";
    public const string Language = "Language";
    public const string MaxThreadsNumber = "MaxThreadsNumber";
    public const string MultithreadingSettings = "MultithreadingSettings";
    public const string OnlineMailboxesSettings = "OnlineMailboxesSettings";
    public const string PartnerOrgId = "PartnerOrgId";
    public const string PartnerOrgSettings = "PartnerOrgSettings";
    public const string PortalUrl = "PortalUrl";
    public const string RdsSettings = "RdsSettings";
    public const string RecaptchaSettings = "RecaptchaSettings";
    public const string RechaptchaAttemptsCount = "RechaptchaAttemptsCount";
    public const string RechaptchaEnable = "RechaptchaEnable";
    public const string RechaptchaPrivateKey = "RechaptchaPrivateKey";
    public const string RechaptchaPublicKey = "RechaptchaPublicKey";
    public const string RechaptchaRememberMinutes = "RechaptchaRememberMinutes";
    public const string RegionalSettings = "RegionalSettings";
    public const string ReportsSettings = "ReportsSettings";
    public const string ReportsSqlTimeout = "ReportsSqlTimeout";
    public const string SmtpAppClientId = "SmtpAppClientId";
    public const string SmtpAppClientSecret = "SmtpAppClientSecret";
    public const string SmtpAppTenantId = "SmtpAppTenantId";
    public const string SmtpEmailSettingsType = "SmtpEmailSettingsType";
    public const string SmtpMailboxEmailAddress = "SmtpMailboxEmailAddress";
    public const string SmtpOAuthEnabled = "SmtpOAuthEnabled";
    public const string SmtpRefreshTokenAccountName = "SmtpRefreshTokenAccountName";
    public const string SmtpSendGridApiKey = "SmtpSendGridApiKey";
    public const string SmtpSettings = "SmtpSettings";
    public const string SyslogEnable = "SyslogEnable";
    public const string SyslogFormat = "SyslogFormat";
    public const string SyslogHost = "SyslogHost";
    public const string SyslogProtocol = "SyslogProtocol";
    public const string SyslogSettings = "SyslogSettings";
    public const string SyslogTlsIgnoreCertErrors = "SyslogTlsIgnoreCertErrors";
    public const string TeamsMeetingsClientId = "TeamsMeetingsClientId";
    public const string TeamsMeetingsClientSecret = "TeamsMeetingsClientSecret";
    public const string TeamsMeetingsSettings = "TeamsMeetingsSettings";
    public const string TeamsMeetingsTenantId = "TeamsMeetingsTenantId";
    public const string TelemetrySettings = "TelemetrySettings";
    public const string TwilioAccountSid = "TwilioAccountSid";
    public const string TwilioAuthToken = "TwilioAuthToken";
    public const string TwilioPhoneFrom = "TwilioPhoneFrom";
    public const string TwilioSettings = "TwilioSettings";
    public const string UpdateDashboardSettings = "UpdateDashboardSettings";
    public const string UpdateDashboardWarningMessagePercentage = "UpdateDashboardWarningMessagePercentage";
    public const string WebdavCwBucketClosed = "WebdavCwBucketClosed";
    public const string WebdavCwBucketNew = "WebdavCwBucketNew";
    public const string WebdavCwBucketOpen = "WebdavCwBucketOpen";
    public const string WebdavCwBucketScheduled = "WebdavCwBucketScheduled";
    public const string WebdavCwBucketWaiting = "WebdavCwBucketWaiting";
    public const string WebdavCwCancelStatus = "WebdavCwCancelStatus";
    public const string WebdavCwCriticalPriorities = "WebdavCwCriticalPriorities";
    public const string WebdavCwEscalationStatus = "WebdavCwEscalationStatus";
    public const string WebdavCwNewTicketStatus = "WebdavCwNewTicketStatus";
    public const string WebdavCwTicketBoard = "WebdavCwTicketBoard";
    public const string WebdavCwTicketsEnabled = "WebdavCwTicketsEnabled";
    public const string WebdavPortalSettings = "WebdavPortalSettings";
    public const string WebdavPortalUrl = "WebdavPortalUrl";
    public const string WebdavPswResetEnabled = "WebdavPswResetEnabled";
    public const string WebdavPswdResetLinkLifeSpan = "WebdavPswdResetLinkLifeSpan";
    public const string WebdavWOPICulture = "WebdavWOPICulture";
    public const string WebdavWOPIEnabled = "WebdavWOPIEnabled";
    public const string WebdavWOPIUrl = "WebdavWOPIUrl";

    /// <summary>The pairs, each a two-item array: name, value.</summary>
    public string[][] SettingsArray { get; set; }

    /// <summary>
    /// Keys of secrets sent back empty on purpose: the value stored for each of them is kept.
    /// </summary>
    public string[] UseExistingKeys { get; set; }

    /// <summary>
    /// The value stored under the name (names compare case-insensitively), or null when there is none.
    /// Setting a value replaces the pair of that name or adds one.
    /// </summary>
    /// <summary>Whether a pair of that name is stored, even with an empty value.</summary>
    public bool Contains(string settingName) =>
        SettingsArray != null && global::System.Array.Exists(SettingsArray,
            pair => pair != null && pair.Length > 0 && string.Equals(pair[0], settingName, global::System.StringComparison.OrdinalIgnoreCase));

    public string this[string settingName]
    {
        get
        {
            if (SettingsArray == null) return null;
            foreach (var pair in SettingsArray)
            {
                if (pair != null && pair.Length > 1 && string.Equals(pair[0], settingName, global::System.StringComparison.OrdinalIgnoreCase))
                    return pair[1];
            }
            return null;
        }
        set
        {
            var pairs = SettingsArray ?? global::System.Array.Empty<string[]>();
            for (var i = 0; i < pairs.Length; i++)
            {
                if (pairs[i] != null && pairs[i].Length > 0 && string.Equals(pairs[i][0], settingName, global::System.StringComparison.OrdinalIgnoreCase))
                {
                    pairs[i] = new[] { pairs[i][0], value };
                    return;
                }
            }
            SettingsArray = pairs.Append(new[] { settingName, value }).ToArray();
        }
    }

    /// <summary>
    /// The value stored under the name, converted to the type of the default (invariant culture);
    /// the default when the name is missing or its value does not convert.
    /// </summary>
    public T GetValueOrDefault<T>(string settingName, T defaultValue)
    {
        var value = this[settingName];
        if (value == null) return defaultValue;
        try
        {
            return (T)global::System.Convert.ChangeType(value, typeof(T), global::System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (global::System.FormatException)
        {
            return defaultValue;
        }
        catch (global::System.InvalidCastException)
        {
            return defaultValue;
        }
    }
}
