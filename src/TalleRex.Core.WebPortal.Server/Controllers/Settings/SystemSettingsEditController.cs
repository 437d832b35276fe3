/*
 * Serves the administrator's system settings page. LoadSettings fills one SystemSettingsModel from
 * twenty settings sources, and SaveSettings writes the same model back one section at a time. Most
 * loaders read one named key-value group through Proxies.System and parse its text values into
 * typed model fields. Each loader catches its own exceptions and appends a localized message to
 * LoadErrors rather than failing the request. Each saver builds a new group and hands the write to
 * RunSaveAction, which throws on a negative result code. Secrets pass through SystemSecrets both
 * ways, and the telemetry section also refreshes the shared TelemetrySettingsProvider.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;
using Microsoft.Extensions.Logging;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
	/// <summary>
	/// Every action requires an authenticated user and is a POST. The route puts the action name
	/// after api/Settings/SystemSettingsEdit, so renaming a public method changes its URL.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Settings/[controller]/[action]")]
	public class SystemSettingsEditController : ControllerBaseExt, ISystemSettingsEditController
	{
		/// <summary>
		/// Key names and literals shared by the SMTP, RDS and backup loaders and savers. Each
		/// loader and its saver must use the same key, or a saved value will not be read back.
		/// </summary>
		private const string TrueLiteral = "true";
		private const string FalseLiteral = "false";
		private const string SmtpServer = "SmtpServer";
		private const string SmtpPort = "SmtpPort";
		private const string SmtpUsername = "SmtpUsername";
		private const string SmtpPassword = "SmtpPassword";
		private const string SmtpEnableSsl = "SmtpEnableSsl";
		private const string SmtpMaxConnections = "SmtpMaxConnections";
		private const string RdsMainController = "RdsMainController";
		private const string BackupsPath = "BackupsPath";

		/// <summary>
		/// Shared telemetry provider. GetTelemetrySettings and SaveTelemetrySettings both refresh
		/// it, and its status drives the telemetry part of the model.
		/// </summary>
		private readonly TelemetrySettingsProvider _telemetrySettingsProvider;
		private readonly ILogger<SystemSettingsEditController> _logger;

		/// <summary>
		/// Hides the base localizer with one typed to this controller. Its keys are the loader
		/// method names, and each translated label is used as the prefix of that loader's
		/// LoadErrors entry.
		/// </summary>
		private new IStringLocalizer<SystemSettingsEditController> L { get; }

		#region Constructors
		/// <summary>
		/// Stores the injected services. The base class receives the proxy provider and the
		/// authorized user, and the Proxies property used throughout comes from there.
		/// </summary>
		public SystemSettingsEditController(
			IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser,
			IStringLocalizer<SystemSettingsEditController> l,
			TelemetrySettingsProvider telemetrySettingsProvider,
			ILogger<SystemSettingsEditController> logger)
			: base(proxies, authorizedUser)
		{
			// The logger is passed into the telemetry refresh and records relay status failures as
			// warnings.
			_logger = logger;
			L = l;
			_telemetrySettingsProvider = telemetrySettingsProvider;
		}

		#endregion

		#region Actions
		/// <summary>
		/// Runs the loaders one after another on the same model. A failing loader leaves its
		/// section partly or wholly at model defaults and adds one LoadErrors entry, and the later
		/// loaders still run. The model is returned even when LoadErrors is not empty, so the
		/// client must check that list.
		/// </summary>
		[HttpPost]
		public async Task<SystemSettingsModel> LoadSettings()
		{
			var systemSettings = new SystemSettingsModel();

			await GetProxySettings(systemSettings);

			await GetSmtpSettings(systemSettings);

			await GetClientIpFilter(systemSettings);

			await GetBackupSettings(systemSettings);

			await GetRdsSettings(systemSettings);

			await GetWebDavSettings(systemSettings);

			await GetTwilioSettings(systemSettings);

			await GetTeamsMeetingsSettings(systemSettings);

			await GetGoogleAnalyticsSettings(systemSettings);

			await GetRecaptchaSettings(systemSettings);

			await GetReportsSettings(systemSettings);

			await GetSysLogSettings(systemSettings);

			await GetMultithreadingSettings(systemSettings);

			await GetAccountSettings(systemSettings);

			await GetRegionalSettings(systemSettings);

			await GetPartnerOrgSettings(systemSettings);

			await GetOnlineMailboxesSettings(systemSettings);

			await GetUpdateDashboardSettings(systemSettings);

			await GetTelemetrySettings(systemSettings);

			await GetAuditLogSettings(systemSettings);

			return await Task.FromResult(systemSettings);
		}

		/// <summary>
		/// UseDedicatedDb defaults to false. DbSuffix falls back to its built-in suffix. BatchSize
		/// and BatchPauseMs are parsed with the invariant culture, with fallbacks of 5000 and 2000.
		/// If the group itself is null, the model keeps its own defaults.
		/// </summary>
		private async Task GetAuditLogSettings(SystemSettingsModel model)
		{
			try
			{
				var s = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.AuditLogSettings);
				if (s != null)
				{
					// bool.Parse throws on any text other than true or false, in any letter case.
					// Because this is the first assignment, such a value leaves the whole audit
					// section unset and adds one load error.
					model.AuditLogSettings.UseDedicatedDb = bool.Parse(s.GetValueOrDefault("UseDedicatedAuditLogDb", FalseLiteral));
					model.AuditLogSettings.DbSuffix = s.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.AuditLogDbSuffix, "_AuditLog");
					var batchSizeText = s.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.AuditLogBatchSize, "5000");
					// Zero or a negative value is replaced, so a stored "0" becomes 5000. Text
					// that is not a number, such as "abc", also gives 5000.
					model.AuditLogSettings.BatchSize = int.TryParse(batchSizeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var batchSize) && batchSize > 0 ? batchSize : 5000;
					var pauseText = s.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.AuditLogBatchPauseMs, "2000");
					// Zero is accepted here, unlike for the batch size. A stored "0" stays 0,
					// while "-5" or unparsable text gives 2000.
					model.AuditLogSettings.BatchPauseMs = int.TryParse(pauseText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var batchPause) && batchPause >= 0 ? batchPause : 2000;
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetAuditLogSettings"]}. {ex.Message}");
			}
		}

		private async Task GetOnlineMailboxesSettings(SystemSettingsModel model)
		{
			try
			{
				var onlineMailboxesSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.OnlineMailboxesSettings);
				if (onlineMailboxesSettings != null)
				{
					// The typed GetValueOrDefault overload supplies false when the key is absent.
					model.UseDedicatedProcessesForExchangeOnline = onlineMailboxesSettings.GetValueOrDefault("UseDedicatedProcessForPowerShell", false);
				}

			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetOnlineMailboxesSettings"]}. {ex.Message}");
			}
		}

		/// <summary>
		/// Builds the organization choices for the partner picker. Organizations with a null or
		/// empty OrganizationId are left out, the rest are sorted by name, and a localized "none"
		/// entry is placed first. The stored partner id is then matched against that list.
		/// </summary>
		private async Task GetPartnerOrgSettings(SystemSettingsModel model)
		{
			try
			{
				// The two arguments are passed to the organization service as given. The list is
				// filtered and sorted here, not by the service.
				var organizations = await Proxies.Organizations.GetOrganizationsAsync(1, true);
				var orgs = organizations
					.Where(o => !string.IsNullOrEmpty(o.OrganizationId))
					.OrderBy(o => o.Name)
					.ToList();

				model.PartnerOrgSettings.Organizations = orgs.ToList(WebMapper.ToOrgUi);
				 
				var noneOrg = new OrgUi
				{
					Name = L["Org_None"],
					OrganizationId = string.Empty
				};
				 
				// The none entry has an empty OrganizationId. Because empty ids were filtered out
				// above, it is the only entry that can match a stored empty id.
				model.PartnerOrgSettings.Organizations.Insert(0, noneOrg);

				var partnerOrgSettings =
				await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.PartnerOrgSettings);

				if (partnerOrgSettings != null)
				{
					var orgId = partnerOrgSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.PartnerOrgId, string.Empty);

					// An empty stored id, or an id that no longer matches any listed organization,
					// selects the none entry. If the group itself is null, SelectedOrganization is
					// left unset.
					model.PartnerOrgSettings.SelectedOrganization =
						model.PartnerOrgSettings.Organizations.FirstOrDefault(o => o.OrganizationId == orgId) ??
						noneOrg;
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetPartnerOrgSettings"]}. {ex.Message}");
			}
		}

		private async Task GetRegionalSettings(SystemSettingsModel model)
		{
			try
			{
				// Only the country code is filled in. Any other CountryUi fields stay at their
				// defaults for the client to resolve. The three values come from separate calls
				// rather than one settings group.
				model.RegionalSettings.Country = new CountryUi() { Code = await Proxies.RegionalDataNoSecure.GetDefaultCountryAsync() };
				model.RegionalSettings.Language = await Proxies.System.GetDefaultLanguageAsync();
				model.RegionalSettings.Culture = await Proxies.System.GetDefaultCultureAsync();
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetRegionalSettings"]}. {ex.Message}");
			}
		}

		private async Task GetAccountSettings(SystemSettingsModel model)
		{
			try
			{
				// Both values fall back to an empty string when their key is missing.
				var accountSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.AccountSettings);
				if (accountSettings != null)
				{
					model.AccountPasswordResetLink = accountSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.AccountResetPasswordLink, string.Empty);
					model.PortalUrl = accountSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.PortalUrl, string.Empty);
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetAccountSettings"]}. {ex.Message}");
			}
		}

		private async Task GetMultithreadingSettings(SystemSettingsModel model)
		{
			try
			{
				var multithreadingSettings =
					await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.MultithreadingSettings);
				if (multithreadingSettings != null)
				{
					var maxThreadsNumber =
						multithreadingSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.MaxThreadsNumber, string.Empty);
					// An empty or missing value maps to null, meaning no limit is stored.
					// Non-numeric text makes int.Parse throw, which becomes a load error.
					// SaveMultithreadingSettings writes null back as an empty string, so the round
					// trip holds.
					model.MaxThreadsNumber = !string.IsNullOrEmpty(maxThreadsNumber)
						? int.Parse(maxThreadsNumber, CultureInfo.InvariantCulture)
						: null;
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetMultithreadingSettings"]}. {ex.Message}");
			}
		}

		private async Task GetSysLogSettings(SystemSettingsModel model)
		{
			try
			{
				var multithreadingSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SyslogSettings);
				if (multithreadingSettings != null)
				{
					// A null value counts as false. The protocol and format fall back to the
					// literals given when their keys are missing.
					model.EnableSyslog = bool.Parse(multithreadingSettings[EnterpriseServer.Base.System.SystemSettings.SyslogEnable] ?? FalseLiteral);
					model.SyslogServer = multithreadingSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.SyslogHost, string.Empty);
					model.SyslogProtocol = multithreadingSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.SyslogProtocol, "Tls");
					model.SyslogFormat = multithreadingSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.SyslogFormat, "Rfc5424");
					model.SyslogTlsIgnoreCertErrors = bool.Parse(multithreadingSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.SyslogTlsIgnoreCertErrors, FalseLiteral));
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetSysLogSettings"]}. {ex.Message}");
			}
		}

		private async Task GetReportsSettings(SystemSettingsModel model)
		{
			try
			{
				var systemSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.ReportsSettings);
				// 300 remains only when no reports group is returned. When the group exists, an
				// empty or missing timeout becomes null and any other value must parse as an
				// integer, so "120" gives 120.
				model.SqlTimeoutSeconds = 300;
				if (systemSettings != null)
				{
					var sqlTimeout = systemSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.ReportsSqlTimeout, string.Empty);
					model.SqlTimeoutSeconds =
						!string.IsNullOrEmpty(sqlTimeout) ? int.Parse(sqlTimeout, CultureInfo.InvariantCulture) : null;
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetReportsSettings"]}. {ex.Message}");
			}
		}

		private async Task GetRecaptchaSettings(SystemSettingsModel model)
		{
			try
			{
				// The effective reCAPTCHA values come from the auth service. The raw stored group
				// is then read separately and passed with the model to
				// SystemSecrets.HideRecaptcha, so the private key's handling is decided there.
				var recaptchaSettings = await Proxies.Auth.GetRecaptchaSettingsAsync();
				model.RecaptchaSettings.EnableRecaptcha = recaptchaSettings.Enable;
				model.RecaptchaSettings.PublicKey = recaptchaSettings.PublicKey;
				model.RecaptchaSettings.FailedAttempts = recaptchaSettings.AttempsCount;
				model.RecaptchaSettings.RememberMinutes = recaptchaSettings.RememberMinutes;

				var raw = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RecaptchaSettings);
				SystemSecrets.HideRecaptcha(model.RecaptchaSettings, raw);
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetRecaptchaSettings"]}. {ex.Message}");
			}
		}

		/// <summary>
		/// The settings group and the key inside it share the same GoogleAccountId name.
		/// SaveGoogleAnalyticsSettings writes with the same name for both.
		/// </summary>
		private async Task GetGoogleAnalyticsSettings(SystemSettingsModel model)
		{
			try
			{
				var systemSettings =
					await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.GoogleAccountId);
				if (systemSettings != null)
				{
					model.GoogleAnalyticsSettings.GoogleAccountId =
						systemSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.GoogleAccountId, string.Empty);
				}

			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetGoogleAnalyticsSettings"]}. {ex.Message}");
			}
		}

		private async Task GetTwilioSettings(SystemSettingsModel model)
		{
			try
			{
				var twilioSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TwilioSettings);
				if (twilioSettings != null)
				{
					model.TwilioSettings.AccountSid = twilioSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.TwilioAccountSid, string.Empty);
					model.TwilioSettings.PhoneFrom = twilioSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.TwilioPhoneFrom, string.Empty);
				}

				// Called even when twilioSettings is null, so HideTwilio receives the group as
				// returned. The auth token is not copied into the model by this method.
				SystemSecrets.HideTwilio(model.TwilioSettings, twilioSettings);
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetTwilioSettings"]}. {ex.Message}");
			}
		}

		private async Task GetTeamsMeetingsSettings(SystemSettingsModel model)
		{
			try
			{
				var teamsSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsSettings);
				if (teamsSettings != null)
				{
					// Only the tenant and client ids are copied directly. The client secret is
					// left to HideTeamsMeetings, which is called below even when the group is
					// null.
					model.TeamsMeetingsSettings.TenantId = teamsSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsTenantId, string.Empty);
					model.TeamsMeetingsSettings.ClientId = teamsSettings.GetValueOrDefault(EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsClientId, string.Empty);
				}

				SystemSecrets.HideTeamsMeetings(model.TeamsMeetingsSettings, teamsSettings);
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetTeamsMeetingsSettings"]}. {ex.Message}");
			}
		}

		/// <summary>
		/// Fills three model sections from the one WebDAV portal group: password reset, portal and
		/// ticket settings, and Office web apps. Booleans treat a null value as false, and the link
		/// life span treats null as 0 hours. Text values are copied as they are, nulls included.
		/// </summary>
		private async Task GetWebDavSettings(SystemSettingsModel model)
		{
			try
			{
				var webDavSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.WebdavPortalSettings);
				if (webDavSettings != null)
				{
					model.OrgPasswordResetSettings.EnablePasswordReset =
						bool.Parse(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavPswResetEnabled] ?? FalseLiteral);

					// A missing value becomes 0. Non-numeric text throws, and the remaining WebDAV
					// fields are then skipped because they are assigned after this line.
					model.OrgPasswordResetSettings.PasswordResetLinkLifeSpanHours =
						int.Parse(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavPswdResetLinkLifeSpan] ?? "0",
							CultureInfo.InvariantCulture);

					model.WebDavPortalSettings.Address = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavPortalUrl];

					model.WebDavPortalSettings.ShowConnectWiseTickets =
						bool.Parse(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwTicketsEnabled] ?? FalseLiteral);
					model.WebDavPortalSettings.NewTicketBoard = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwTicketBoard];
					model.WebDavPortalSettings.NewTicketStatus = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwNewTicketStatus];
					model.WebDavPortalSettings.CancelStatus = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwCancelStatus];
					model.WebDavPortalSettings.EscalationStatus = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwEscalationStatus];

					// Each bucket is stored as one pipe-separated string. SplitPortalList turns it
					// into a trimmed array without duplicates, and JoinPortalList in
					// SaveWebDavSettings reverses it.
					model.WebDavPortalSettings.BucketNew = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketNew]);
					model.WebDavPortalSettings.BucketInProgress = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketOpen]);
					model.WebDavPortalSettings.BucketScheduled = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketScheduled]);
					model.WebDavPortalSettings.BucketWaiting = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketWaiting]);
					model.WebDavPortalSettings.BucketClosed = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketClosed]);
					model.WebDavPortalSettings.CriticalPriorities = SplitPortalList(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavCwCriticalPriorities]);

					model.OfficeWebAppsSettings.EnableWopi =
						bool.Parse(webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavWOPIEnabled] ?? FalseLiteral);
					model.OfficeWebAppsSettings.OfficeOnlineServerAddress =
						webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavWOPIUrl];
					// The culture is overwritten only when a value is stored, so the model's own
					// default culture survives a missing key.
					if (webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavWOPICulture] != null)
						model.OfficeWebAppsSettings.Culture = webDavSettings[EnterpriseServer.Base.System.SystemSettings.WebdavWOPICulture];
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetWebDavSettings"]}. {ex.Message}");
			}
		}

		private async Task GetRdsSettings(SystemSettingsModel model)
		{
			try
			{
				var rds = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RdsSettings);
				// A null or empty controller name leaves the model value untouched.
				if (rds != null && !string.IsNullOrEmpty(rds[RdsMainController]))
				{
					model.RdsMainController = rds[RdsMainController];
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetRdsSettings"]}. {ex.Message}");
			}
		}

		private async Task GetBackupSettings(SystemSettingsModel model)
		{
			try
			{
				var backup = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.BackupSettings);
				if (backup != null)
				{
					// Copied as stored, including null. SaveBackupSettings trims it on the way
					// back.
					model.BackupsPath = backup[BackupsPath];
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetBackupSettings"]}. {ex.Message}");
			}
		}

		private async Task GetUpdateDashboardSettings(SystemSettingsModel model)
		{
			try
			{
				var settings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.UpdateDashboardSettings);
				if (settings != null)
				{
					// A missing or unparsable percentage falls back to 10. Parsing uses the
					// invariant culture, so a stored "12.5" reads as 12.5 on any server locale.
					model.UpdateDashboardWarningMessagePercentage =
						double.TryParse(settings[EnterpriseServer.Base.System.SystemSettings.UpdateDashboardWarningMessagePercentage],
							CultureInfo.InvariantCulture,
							out var value)
							? value
							: 10d;
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetUpdateDashboardSettings"]}. {ex.Message}");
			}
		}

		private async Task GetClientIpFilter(SystemSettingsModel model)
		{
			try
			{
				// This group and its key are addressed by literal names. SaveClientIpFilter uses
				// the same literals.
				var clientIpFilter = await Proxies.System.GetSystemSettingsAsync("ClientIPFilterSetting");
				if (clientIpFilter != null)
				{
					model.ClientIpFilterEnabled = bool.Parse(clientIpFilter["ClientIPFilter"] ?? FalseLiteral);
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetClientIpFilter"]}. {ex.Message}");
			}
		}

		/// <summary>
		/// Restores the mail settings, including which of the email setting types is active, the
		/// plain SMTP fields and the OAuth app identifiers. Fields assigned before a parse failure
		/// keep their values, and later ones stay at their defaults.
		/// </summary>
		private async Task GetSmtpSettings(SystemSettingsModel model)
		{
			try
			{
				var smtpSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SmtpSettings);
				if (smtpSettings != null)
				{
					// The older OAuth flag only chooses the fallback type. A stored "true" gives
					// OAuth2AzMailSettings, and anything else (including a missing value) gives
					// SmtpSettings.
					var oauthEnabled = bool.Parse(smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpOAuthEnabled] ?? FalseLiteral);
					var oauthDefault = oauthEnabled ? SystemSettingsEmailType.OAuth2AzMailSettings : SystemSettingsEmailType.SmtpSettings;
					// Enum.TryParse accepts both the member name and its number. SaveSmtpSettings
					// stores the number, so a saved "1" parses back to the enum value with that
					// number. A key with unparsable text falls back to the OAuth-derived default.
					if (smtpSettings.Contains(EnterpriseServer.Base.System.SystemSettings.SmtpEmailSettingsType) &&
						Enum.TryParse(smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpEmailSettingsType], out SystemSettingsEmailType emailSettingsType))
					{
						model.SmtpServerSettings.EmailSettingsType = emailSettingsType;
					}
					else
					{
						model.SmtpServerSettings.EmailSettingsType = oauthDefault;
					}
					// The model flag is always cleared, and SaveSmtpSettings always stores the old
					// OAuth flag as false. From then on the type key alone decides the mode.
					model.SmtpServerSettings.OAuthEnabled = false;

					model.SmtpServerSettings.SmtpServer = smtpSettings[SmtpServer];
					// An empty port or connection limit becomes null. Non-numeric text throws and
					// becomes a load error for the whole SMTP section.
					model.SmtpServerSettings.SmtpPort = !string.IsNullOrEmpty(smtpSettings[SmtpPort])
						? int.Parse(smtpSettings[SmtpPort], CultureInfo.InvariantCulture)
						: null;

					model.SmtpServerSettings.UserName = smtpSettings[SmtpUsername];

					model.SmtpServerSettings.UseSsl = bool.Parse(smtpSettings[SmtpEnableSsl] ?? FalseLiteral);

					model.SmtpServerSettings.MaxConnections = !string.IsNullOrEmpty(smtpSettings[SmtpMaxConnections])
						? int.Parse(smtpSettings[SmtpMaxConnections], CultureInfo.InvariantCulture)
						: null;
					model.SmtpServerSettings.RefreshToken.AppClientId = smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpAppClientId];
					model.SmtpServerSettings.RefreshToken.TenantId = smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpAppTenantId];
					model.SmtpServerSettings.RefreshToken.AccountName = smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpRefreshTokenAccountName];
					model.SmtpServerSettings.FromEmailAddress = smtpSettings[EnterpriseServer.Base.System.SystemSettings.SmtpMailboxEmailAddress];

					// This is read here so HideSmtp can tell whether a client secret is already
					// held. IsSmtpClientSecretStored returns false on failure rather than
					// throwing.
					bool batch = await IsSmtpClientSecretStored();

					SystemSecrets.HideSmtp(model.SmtpServerSettings, smtpSettings, batch);
				}
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetSmtpSettings"]}. {ex.Message}");
			}
		}

		private async Task GetProxySettings(SystemSettingsModel model)
		{
			try
			{
				var proxySettings = await Proxies.System.GetProxySettingsAsync();
				// The proxy fields are copied only when the proxy is enabled. Otherwise the model
				// keeps its defaults, even if an address is stored. A null result makes this line
				// throw, which becomes a load error.
				if (proxySettings.Enabled)
				{
					model.ProxySettings.UseProxy = proxySettings.Enabled;
					model.ProxySettings.Address = proxySettings.Address;
					model.ProxySettings.UseAuthentication = proxySettings.UseCredentials;
					model.ProxySettings.UserName = proxySettings.UserName;
				}

				// Runs whether or not the proxy is enabled, so password handling is left to
				// SystemSecrets in both cases.
				SystemSecrets.HideProxy(model.ProxySettings, proxySettings);
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetProxySettings"]}. {ex.Message}");
			}
		}

		/// <summary>
		/// Forwards the values typed on the page, not the saved ones, so a connection can be tested
		/// before saving. Exceptions are not caught here and reach the caller.
		/// </summary>
		[HttpPost]
		public async Task<bool> TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors)
		{
			var result = await Proxies.Tasks.TestSyslogConnectionAsync(host, protocol, format, ignoreCertErrors);
			return result;
		}

		/// <summary>
		/// Savers run in a fixed order, and none catches its own exceptions. The first section
		/// whose write returns a negative code throws through RunSaveAction and stops the rest.
		/// Sections already written stay written, so a failure can leave the stored settings partly
		/// updated.
		/// </summary>
		[HttpPost]
		public async Task SaveSettings(SystemSettingsModel model)
		{
			await SaveProxySettings(model);
			await SaveSmtpSettings(model);
			await SaveClientIpFilter(model);
			await SaveBackupSettings(model);
			await SaveRdsSettings(model);
			await SaveWebDavSettings(model);
			await SaveTwilioSettings(model);
			await SaveTeamsMeetingsSettings(model);
			await SaveGoogleAnalyticsSettings(model);
			await SaveRecaptchaSettings(model);
			await SaveReportsSettings(model);
			await SaveSysLogSettings(model);
			await SaveMultithreadingSettings(model);
			await SaveAccountSettings(model);
			await SaveRegionalSettings(model);
			await SavePartnerOrgSettings(model);
			await SaveOnlineMailboxesSettings(model);
			await SaveUpdateDashboardSettings(model);
			await SaveTelemetrySettings(model);
			await SaveAuditLogSettings(model);
		}

		/// <summary>
		/// Writes the audit group, pushes the same suffix, batch size and pause to the task
		/// parameters, and then possibly starts a migration. RunSaveAction throws on a failed
		/// write, so the sync and the migration happen only after the group is stored.
		/// </summary>
		private async Task SaveAuditLogSettings(SystemSettingsModel model)
		{
			var audit = model.AuditLogSettings;
			await RunSaveAction(async () =>
			{
				// A null suffix is stored as the built-in default, and the same default is used
				// for the sync and the migration calls below. All three therefore always agree.
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					["UseDedicatedAuditLogDb"] = audit.UseDedicatedDb.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.AuditLogDbSuffix] = audit.DbSuffix ?? "_AuditLog",
					[EnterpriseServer.Base.System.SystemSettings.AuditLogBatchSize] = audit.BatchSize.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.AuditLogBatchPauseMs] = audit.BatchPauseMs.ToString(CultureInfo.InvariantCulture)
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.AuditLogSettings, settings);
			});

			await Proxies.System.SyncAuditLogTaskParametersAsync(
				audit.DbSuffix ?? "_AuditLog",
				audit.BatchSize,
				audit.BatchPauseMs);

			if (audit.UseDedicatedDb)
			{
				var state = await Proxies.System.GetAuditLogMigrationStateAsync();
				// A null state or any state other than "Completed" starts the migration. Turning
				// the dedicated database off never starts or stops anything here.
				if (state?.State != "Completed")
				{
					await Proxies.System.StartAuditLogMigrationAsync(
						audit.DbSuffix ?? "_AuditLog",
						audit.BatchSize,
						audit.BatchPauseMs);
				}
			}
		}

		/// <summary>
		/// Combines the migration state and the last migration run into one object for the page.
		/// With no state it reports "NotStarted" and a last copied id of 0, and the other values
		/// stay null.
		/// </summary>
		[HttpPost]
		public async Task<AuditLogMigrationStatusUi> GetAuditLogMigrationStatus()
		{
			var state = await Proxies.System.GetAuditLogMigrationStateAsync();
			var lastRun = await Proxies.System.GetAuditLogMigrationLastRunAsync();
			var ui = new AuditLogMigrationStatusUi
			{
				State = state?.State ?? "NotStarted",
				AuditLogDbName = state?.AuditLogDbName,
				LastCopiedAuditLogId = state?.LastCopiedAuditLogId ?? 0,
				RowsRemaining = state?.AuditLogRowsRemaining,
				StartedUtc = state?.StartedUtc,
				CompletedUtc = state?.CompletedUtc,
				LastErrorUtc = state?.LastErrorUtc,
				LastErrorMessage = state?.LastErrorMessage,
				LastRunAuditLogId = lastRun?.Id,
				LastRunDate = lastRun?.StartDate,
				LastRunSeverityId = lastRun?.SeverityId
			};
			// Only these three states count as running. "Completed", "NotStarted" and any other
			// value give false.
			ui.IsRunning = ui.State is "Initialising"
				or "InProgress"
				or "Cutover";
			return ui;
		}

		private async Task SaveOnlineMailboxesSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					["UseDedicatedProcessForPowerShell"] = model.UseDedicatedProcessesForExchangeOnline.ToString(CultureInfo.InvariantCulture)
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.OnlineMailboxesSettings, settings);
			});
		}

		private async Task SaveUpdateDashboardSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.UpdateDashboardWarningMessagePercentage] = model.UpdateDashboardWarningMessagePercentage.ToString(CultureInfo.InvariantCulture)
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.UpdateDashboardSettings, settings);
			});
		}

		private async Task SavePartnerOrgSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.PartnerOrgId] = model.PartnerOrgSettings.SelectedOrganization?.OrganizationId
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.PartnerOrgSettings, settings);
			});
		}

		private async Task SaveRegionalSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.Country] = model.RegionalSettings.Country?.Code,
					[EnterpriseServer.Base.System.SystemSettings.Culture] = model.RegionalSettings.Culture,
					[EnterpriseServer.Base.System.SystemSettings.Language] = model.RegionalSettings.Language
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RegionalSettings, settings);
			});
		}

		private async Task SaveAccountSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.AccountResetPasswordLink] = model.AccountPasswordResetLink,
					[EnterpriseServer.Base.System.SystemSettings.PortalUrl] = model.PortalUrl
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.AccountSettings, settings);
			});
		}

		private async Task SaveMultithreadingSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.MaxThreadsNumber] = model.MaxThreadsNumber?.ToString(CultureInfo.InvariantCulture) ?? string.Empty
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.MultithreadingSettings, settings);
			});
		}

		private async Task SaveSysLogSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.SyslogEnable] = model.EnableSyslog.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.SyslogHost] = model.SyslogServer,
					[EnterpriseServer.Base.System.SystemSettings.SyslogProtocol] = model.SyslogProtocol,
					[EnterpriseServer.Base.System.SystemSettings.SyslogFormat] = model.SyslogFormat,
					[EnterpriseServer.Base.System.SystemSettings.SyslogTlsIgnoreCertErrors] = model.SyslogTlsIgnoreCertErrors.ToString(CultureInfo.InvariantCulture)
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SyslogSettings, settings);
			});

			// Runs only after the syslog group was stored, so the reset works from the new values.
			await Proxies.Tasks.ResetSyslogAsync();
		}

		private async Task SaveReportsSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.ReportsSqlTimeout] = model.SqlTimeoutSeconds?.ToString(CultureInfo.InvariantCulture) ?? string.Empty
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.ReportsSettings, settings);
			});
		}

		private async Task SaveRecaptchaSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings();
				settings[EnterpriseServer.Base.System.SystemSettings.RechaptchaEnable] = model.RecaptchaSettings.EnableRecaptcha.ToString(CultureInfo.InvariantCulture);
				settings[EnterpriseServer.Base.System.SystemSettings.RechaptchaPublicKey] = model.RecaptchaSettings.PublicKey;

				settings[EnterpriseServer.Base.System.SystemSettings.RechaptchaAttemptsCount] = model.RecaptchaSettings.FailedAttempts.ToString(CultureInfo.InvariantCulture);
				settings[EnterpriseServer.Base.System.SystemSettings.RechaptchaRememberMinutes] = model.RecaptchaSettings.RememberMinutes.ToString(CultureInfo.InvariantCulture);

				// batch is true only when the form asks to keep the existing private key and the
				// currently stored group already holds one, as judged by SystemSecrets.IsStored.
				// The stored group is read only in that case. Put then receives both flags and the
				// typed key.
				bool batch = model.RecaptchaSettings.UseExistingPrivateKey &&
					SystemSecrets.IsStored(await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RecaptchaSettings), EnterpriseServer.Base.System.SystemSettings.RechaptchaPrivateKey);
				SystemSecrets.Put(settings, EnterpriseServer.Base.System.SystemSettings.RechaptchaPrivateKey,
					model.RecaptchaSettings.UseExistingPrivateKey, batch,
					model.RecaptchaSettings.PrivateKey);

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RecaptchaSettings, settings);
			});
		}

		private async Task SaveGoogleAnalyticsSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.GoogleAccountId] = model.GoogleAnalyticsSettings.GoogleAccountId
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.GoogleAccountId, settings);
			});
		}

		private async Task SaveTwilioSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.TwilioAccountSid] = model.TwilioSettings.AccountSid,
					[EnterpriseServer.Base.System.SystemSettings.TwilioPhoneFrom] = model.TwilioSettings.PhoneFrom
				};
				// Same pattern as reCAPTCHA. The stored Twilio group is read only when the form
				// asks to keep the existing auth token.
				bool batch = model.TwilioSettings.UseExistingAuthToken &&
					SystemSecrets.IsStored(await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TwilioSettings), EnterpriseServer.Base.System.SystemSettings.TwilioAuthToken);
				SystemSecrets.Put(settings, EnterpriseServer.Base.System.SystemSettings.TwilioAuthToken, model.TwilioSettings.UseExistingAuthToken, batch, model.TwilioSettings.AuthToken);
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TwilioSettings, settings);
			});
		}

		private async Task SaveTeamsMeetingsSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsTenantId] = model.TeamsMeetingsSettings.TenantId?.Trim(),
					[EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsClientId] = model.TeamsMeetingsSettings.ClientId?.Trim()
				};
				bool batch = model.TeamsMeetingsSettings.UseExistingClientSecret &&
					SystemSecrets.IsStored(await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsSettings), EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsClientSecret);
				SystemSecrets.Put(settings, EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsClientSecret, model.TeamsMeetingsSettings.UseExistingClientSecret, batch, model.TeamsMeetingsSettings.ClientSecret?.Trim());
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TeamsMeetingsSettings, settings);
			});
		}

		/// <summary>
		/// Mirrors GetWebDavSettings key for key. Booleans and the life span are written with the
		/// invariant culture, and each bucket array is joined into one pipe-separated string.
		/// </summary>
		private async Task SaveWebDavSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.WebdavPortalUrl] = model.WebDavPortalSettings.Address,

					// WebDAV Portal - ConnectWise
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwTicketsEnabled] = model.WebDavPortalSettings.ShowConnectWiseTickets.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwTicketBoard] = model.WebDavPortalSettings.NewTicketBoard,
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwNewTicketStatus] = model.WebDavPortalSettings.NewTicketStatus,
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwCancelStatus] = model.WebDavPortalSettings.CancelStatus,
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwEscalationStatus] = model.WebDavPortalSettings.EscalationStatus,

					[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketNew] = JoinPortalList(model.WebDavPortalSettings.BucketNew),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketOpen] = JoinPortalList(model.WebDavPortalSettings.BucketInProgress),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketScheduled] = JoinPortalList(model.WebDavPortalSettings.BucketScheduled),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketWaiting] = JoinPortalList(model.WebDavPortalSettings.BucketWaiting),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwBucketClosed] = JoinPortalList(model.WebDavPortalSettings.BucketClosed),
					[EnterpriseServer.Base.System.SystemSettings.WebdavCwCriticalPriorities] = JoinPortalList(model.WebDavPortalSettings.CriticalPriorities),

					// Office Web Apps
					[EnterpriseServer.Base.System.SystemSettings.WebdavWOPIEnabled] = model.OfficeWebAppsSettings.EnableWopi.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.WebdavWOPIUrl] = model.OfficeWebAppsSettings.OfficeOnlineServerAddress,
					[EnterpriseServer.Base.System.SystemSettings.WebdavWOPICulture] = model.OfficeWebAppsSettings.Culture,

					// Org Password Reset
					[EnterpriseServer.Base.System.SystemSettings.WebdavPswResetEnabled] =
						model.OrgPasswordResetSettings.EnablePasswordReset.ToString(CultureInfo.InvariantCulture),
					[EnterpriseServer.Base.System.SystemSettings.WebdavPswdResetLinkLifeSpan] =
						model.OrgPasswordResetSettings.PasswordResetLinkLifeSpanHours.ToString(CultureInfo.InvariantCulture)
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.WebdavPortalSettings, settings);
			});
		}

		private async Task SaveRdsSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[RdsMainController] = model.RdsMainController?.Trim() ?? string.Empty
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.RdsSettings, settings);
			});
		}

		private async Task SaveBackupSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[BackupsPath] = model.BackupsPath?.Trim()
				};

				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.BackupSettings, settings);
			});
		}

		private async Task SaveClientIpFilter(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					["ClientIPFilter"] = model.ClientIpFilterEnabled.ToString(CultureInfo.InvariantCulture)
				};

				return await Proxies.System.SetSystemSettingsAsync("ClientIPFilterSetting", settings);
			});
		}

		/// <summary>
		/// Any exception is swallowed and reported as false, so a failure of this check never adds
		/// an SMTP load error.
		/// </summary>
		private async Task<bool> IsSmtpClientSecretStored()
		{
			try
			{
				var isStored = await Proxies.System.HasSmtpClientSecretAsync();
				return isStored;
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Builds a complete SMTP group from the model, using the previously stored group for the
		/// values the form may leave blank. The group is written in one RunSaveAction, so any
		/// negative result code from the writes inside throws.
		/// </summary>
		private async Task SaveSmtpSettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				int result = 0;

				// The old group is read first, before any write, because the secret helpers and
				// the account name fallback below depend on it.
				var old = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SmtpSettings);
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					[EnterpriseServer.Base.System.SystemSettings.SmtpEmailSettingsType] = ((int)model.SmtpServerSettings.EmailSettingsType).ToString("D"),
					[EnterpriseServer.Base.System.SystemSettings.SmtpOAuthEnabled] = FalseLiteral
				};

				settings[SmtpServer] = model.SmtpServerSettings.SmtpServer?.Trim() ?? string.Empty;
				settings[SmtpPort] = model.SmtpServerSettings.SmtpPort?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
				settings[SmtpUsername] = model.SmtpServerSettings.UserName?.Trim() ?? string.Empty;
				settings[SmtpEnableSsl] = model.SmtpServerSettings.UseSsl.ToString(CultureInfo.InvariantCulture);
				settings[SmtpMaxConnections] = model.SmtpServerSettings.MaxConnections?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
				settings[EnterpriseServer.Base.System.SystemSettings.SmtpAppTenantId] = model.SmtpServerSettings.RefreshToken.TenantId;
				settings[EnterpriseServer.Base.System.SystemSettings.SmtpAppClientId] = model.SmtpServerSettings.RefreshToken.AppClientId;
				settings[EnterpriseServer.Base.System.SystemSettings.SmtpMailboxEmailAddress] = model.SmtpServerSettings.FromEmailAddress;
				SystemSecrets.PutSmtpSecrets(settings, model.SmtpServerSettings, old);
				// The app client secret goes to Put with the keep-existing flag set and no new
				// value, together with whether the old group holds one.
				SystemSecrets.Put(settings, EnterpriseServer.Base.System.SystemSettings.SmtpAppClientSecret, true, SystemSecrets.IsStored(old, EnterpriseServer.Base.System.SystemSettings.SmtpAppClientSecret), null);
				// An empty account name in the model keeps the stored one. For example, a blank
				// field with a stored name writes that stored name back, and with no old group an
				// empty string is written.
				settings[EnterpriseServer.Base.System.SystemSettings.SmtpRefreshTokenAccountName] = string.IsNullOrEmpty(model.SmtpServerSettings.RefreshToken.AccountName)
					? old?[EnterpriseServer.Base.System.SystemSettings.SmtpRefreshTokenAccountName] ?? string.Empty
						: model.SmtpServerSettings.RefreshToken.AccountName;

				result = await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SmtpSettings, settings);

				// For each OAuth type, the group is written once more. The client secret is sent
				// with the app client id through SaveSmtpClientSecretAsync when
				// ShouldSaveSmtpClientSecret allows it. result holds the code of the last group
				// write.
				if (model.SmtpServerSettings.EmailSettingsType == SystemSettingsEmailType.OAuth2AzMailSettings)
				{
					result = await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SmtpSettings, settings);

					if (SystemSecrets.ShouldSaveSmtpClientSecret(model.SmtpServerSettings.RefreshToken))
					{
						await Proxies.System.SaveSmtpClientSecretAsync(model.SmtpServerSettings.RefreshToken.AppClientSecret, model.SmtpServerSettings.RefreshToken.AppClientId);
					}
				}

				if (model.SmtpServerSettings.EmailSettingsType == SystemSettingsEmailType.OAuth2GmailSettings)
				{
					result = await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.SmtpSettings, settings);

					if (SystemSecrets.ShouldSaveSmtpClientSecret(model.SmtpServerSettings.RefreshToken))
					{
						await Proxies.System.SaveSmtpClientSecretAsync(model.SmtpServerSettings.RefreshToken.AppClientSecret, model.SmtpServerSettings.RefreshToken.AppClientId);
					}
				}

				return result;
			});
		}

		/// <summary>
		/// Builds proxy settings from the form. A disabled proxy only sets Enabled to false and
		/// leaves the address and credentials at their defaults. Credentials are set only when both
		/// the proxy and authentication are on, and SetProxyPassword decides whether to keep the
		/// existing password or use the one typed in.
		/// </summary>
		private async Task SaveProxySettings(SystemSettingsModel model)
		{
			await RunSaveAction(async () =>
			{
				var settings = new TalleRex.Providers.Base.Common.ProxySettings();

				if (model.ProxySettings.UseProxy)
				{
					settings.Enabled = true;
					settings.Address = model.ProxySettings.Address;

					if (model.ProxySettings.UseAuthentication)
					{
						settings.UseCredentials = true;
						settings.UserName = model.ProxySettings.UserName;
						SystemSecrets.SetProxyPassword(settings, model.ProxySettings.UseExistingPassword, model.ProxySettings.Password);
					}
				}
				else
				{
					settings.Enabled = false;
				}

				var result = await Proxies.System.SetProxySettingsAsync(settings);
				return result;
			});
		}

		/// <summary>
		/// The consumer group falls back to the built-in default name. The shared provider is then
		/// refreshed and its status copied into the model, and DescribeRelayAsync may replace that
		/// status with the relay's own state.
		/// </summary>
		private async Task GetTelemetrySettings(SystemSettingsModel model)
		{
			try
			{
				var teleSettings = await Proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TelemetrySettings);
				if (teleSettings != null)
				{
					model.TelemetrySettings.ConsumerGroup = teleSettings.GetValueOrDefault("ConsumerGroup", "tallerex-realtime");
				}

				await _telemetrySettingsProvider.RefreshAsync(Proxies, _logger);
				var status = _telemetrySettingsProvider.GetStatus();
				model.TelemetrySettings.StatusOk = status.IsConfigured;
				model.TelemetrySettings.StatusMessage = status.Message;

				await DescribeRelayAsync(model.TelemetrySettings, status);
			}
			catch (Exception ex)
			{
				model.LoadErrors.Add($"{L["GetTelemetrySettings"]}. {ex.Message}");
			}
		}

		// Reads the status from the Enterprise Server itself: that is where the live telemetry is read.
		// A failure here is shown to the administrator, the configuration does not depend on it.
		private async Task DescribeRelayAsync(TelemetrySettingsModel telemetry, TelemetryStatus status)
		{
			if (!status.IsConfigured)
			{
				// An unconfigured provider keeps its own status message, and the relay is not
				// queried.
				return;
			}
			try
			{
				var state = await Proxies.WindowsAgent.GetTelemetryRelayStatusAsync();
				// A non-empty relay message counts as a problem. It sets StatusOk to false and
				// becomes the shown message.
				if (!string.IsNullOrEmpty(state?.Message))
				{
					telemetry.StatusOk = false;
					telemetry.StatusMessage = state.Message;
					return;
				}
				// With no relay message, StatusOk keeps the provider's value, and the message only
				// says whether the relay is connected. A null state is shown as not connected.
				telemetry.StatusMessage = state != null && state.Connected
					? $"The Enterprise Server is reading the IoT Hub ({state.Streams} live stream(s) open)."
					: "Live telemetry is read by the Enterprise Server. It connects to the IoT Hub when someone opens " +
					  "the telemetry tab of a device, and a change of the consumer group is picked up within minutes.";
			}
			catch (Exception ex)
			{
				// A relay failure is logged and shown but not rethrown, so it never becomes a
				// telemetry load error.
				_logger.LogWarning(ex, "Telemetry: could not read the live telemetry status of the Enterprise Server");
				telemetry.StatusOk = false;
				telemetry.StatusMessage = "The status of the Enterprise Server's live telemetry reader could not be read: " + ex.Message;
			}
		}

		private async Task SaveTelemetrySettings(SystemSettingsModel model)
		{
			var telemetry = model.TelemetrySettings;
			await RunSaveAction(async () =>
			{
				// The consumer group is the only part saved here.
				// The Enterprise Server picks up the new group within minutes.
				var settings = new EnterpriseServer.Base.System.SystemSettings
				{
					["ConsumerGroup"] = telemetry.ConsumerGroup ?? "tallerex-realtime"
				};
				return await Proxies.System.SetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TelemetrySettings, settings);
			});
			// Refreshes the shared provider only after a successful write. A failed write throws
			// first and skips this.
			await _telemetrySettingsProvider.RefreshAsync(Proxies, _logger);
		}

		/// <summary>
		/// Treats a negative result code as an error and throws the API exception built from that
		/// code, so -1 throws. Zero and positive codes pass.
		/// </summary>
		private static async Task RunSaveAction(Func<Task<int>> action)
		{
			var result = await action();
			if (result < 0)
			{
				throw ApiExceptionHelper.CreateApiException(result);
			}
		}

		/// <summary>
		/// Splits on '|', trims each entry, drops empty ones and removes duplicates
		/// case-insensitively, keeping the first spelling. For example, " A | b||a " gives ["A",
		/// "b"]. A null or blank string gives an empty array.
		/// </summary>
		private static string[] SplitPortalList(string stored)
		{
			if (string.IsNullOrWhiteSpace(stored))
				return Array.Empty<string>();

			return stored
				.Split('|', StringSplitOptions.RemoveEmptyEntries)
				.Select(v => v.Trim())
				.Where(v => v.Length > 0)
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToArray();
		}

		/// <summary>
		/// Drops null and blank entries, trims the rest and removes duplicates case-insensitively
		/// before joining with '|'. For example, [" x ", null, "X", "y"] gives "x|y". A null list
		/// gives an empty string, which SplitPortalList reads back as an empty array.
		/// </summary>
		private static string JoinPortalList(IEnumerable<string> values)
		{
			if (values == null)
				return string.Empty;

			return string.Join(
				"|",
				values
					.Where(v => !string.IsNullOrWhiteSpace(v))
					.Select(v => v.Trim())
					.Distinct(StringComparer.OrdinalIgnoreCase));
		}

		#endregion
	}
}
