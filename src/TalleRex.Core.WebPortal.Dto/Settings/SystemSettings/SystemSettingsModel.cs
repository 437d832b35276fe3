/*
 * Gathers every system settings section into one model. Each nested section is created at
 * construction, so code can read or fill any section of a new instance without a null check.
 * LoadErrors is likewise created up front and has a private setter, so callers add messages to
 * that one collection rather than replace it.
 */
using System.Collections.ObjectModel;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class SystemSettingsModel
    {
        public Collection<string> LoadErrors { get; private set; } = new Collection<string>();

        public ProxySettingsModel ProxySettings { get; set; } = new ProxySettingsModel();

        public SmtpServerSettingsModel SmtpServerSettings { get; set; } = new SmtpServerSettingsModel();

        public OrgPasswordResetSettingsModel OrgPasswordResetSettings
            { get; set; } = new OrgPasswordResetSettingsModel();

        public WebDavPortalSettingsModel WebDavPortalSettings { get; set; } = new WebDavPortalSettingsModel();

        public OfficeWebAppsSettingsModel OfficeWebAppsSettings { get; set; } = new OfficeWebAppsSettingsModel();

        public TelemetrySettingsModel TelemetrySettings { get; set; } = new TelemetrySettingsModel();

        public AuditLogSettingsModel AuditLogSettings { get; set; } = new AuditLogSettingsModel();

        public TwilioSettingsModel TwilioSettings { get; set; } = new TwilioSettingsModel();

        public TeamsMeetingsSettingsModel TeamsMeetingsSettings { get; set; } = new TeamsMeetingsSettingsModel();

        public GoogleAnalyticsSettingsModel GoogleAnalyticsSettings { get; set; } = new GoogleAnalyticsSettingsModel();

        public RecaptchaSettingsModel RecaptchaSettings { get; set; } = new RecaptchaSettingsModel();

        public RegionalSettingsModel RegionalSettings { get; set; } = new RegionalSettingsModel();

        public PartnerOrgSettingsModel PartnerOrgSettings { get; set; } = new PartnerOrgSettingsModel();

        public bool ClientIpFilterEnabled { get; set; }

        public bool IsBotDebugEnabled { get; set; }

        public string BackupsPath { get; set; }

        public string FileManagerEditableExtensions { get; set; }

        public string RdsMainController { get; set; }

        /// <summary>
        /// Nullable, so an unset timeout stays distinct from zero; MaxThreadsNumber below follows
        /// the same rule.
        /// </summary>
        public int? SqlTimeoutSeconds { get; set; }

        public bool EnableSyslog { get; set; }

        public string SyslogServer { get; set; }

        /// <summary>
        /// Defaults to the string Tls; SyslogFormat beside it defaults to Rfc5424, the RFC 5424
        /// syslog message layout.
        /// </summary>
        public string SyslogProtocol { get; set; } = "Tls";

        public string SyslogFormat { get; set; } = "Rfc5424";

        public bool SyslogTlsIgnoreCertErrors { get; set; }

        public int? MaxThreadsNumber { get; set; }

        public string AccountPasswordResetLink { get; set; }

        public string PortalUrl { get; set; }

        /// <summary>
        /// A double with no initializer, so it reads 0.0 until set.
        /// </summary>
        public double UpdateDashboardWarningMessagePercentage { get; set; }

        public bool UseDedicatedProcessesForExchangeOnline { get; set; }
    }
}
