/*
 * Serves the domain, FTP, mail and web policy pages. Each policy is loaded and saved as user
 * settings through UserSettingsService, and each save ends by re-reading the same policy. Domain
 * policy saves are validated first: local range checks run, then the proxy checks the Public
 * Suffix List additions, and any ApiException stops the save before anything is written. The
 * controller also exposes Public Suffix List info and sync, lists PHP versions, and queues a
 * one-time scheduled task that applies URL rewrite rules to all websites.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NodaTime;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
	[ApiController]
	[Route("api/Settings/Policies/[controller]/[action]")]
	[Authorize]
	public class WebPoliciesController : ControllerBaseExt, IWebPoliciesController
	{
		/// <summary>
		/// Default editable extensions, used by GetWebPolicySettings when the stored list is null
		/// or empty.
		/// </summary>
		private const string AllowedEditExtensions = ".txt,.htm,.html,.cfc,.cfml,.cfm,.php,.pl,.sql,.cs,.vb,.ascx,.aspx,.inc,.asp,.config,.xml,.xsl,.xslt,.xsd,.master,.htaccess,.htpasswd,.cshtml,.vbhtml,.ini,.config";

		private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;


		private readonly IScheduledTasksController _scheduledTasksController;

		private readonly IClock _clock;

		private readonly UserSettingsService _userSettingsService;

		public WebPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IScheduledTasksController scheduledTasksController, UserSettingsService userSettingsService, IClock clock) : base(proxies, authorizedUser)
		{
			_scheduledTasksController = scheduledTasksController;
			_userSettingsService = userSettingsService;
			_clock = clock;
		}

		[HttpPost]
		public Task<DomainPolicyUi> GetDomainPolicySettings(int userId)
		{
			return _userSettingsService.GetUserSettings<DomainPolicyUi>(userId, UserSettings.DOMAIN_POLICY);
		}

		[HttpPost]
		public async Task<PublicSuffixListInfoUi> GetPublicSuffixListInfo()
		{
			var info = WebMapper.ToPublicSuffixListInfoUi(await Proxies.PublicSuffixList.GetPublicSuffixListInfoAsync());
			// CanSync is true only when IsAdminAccountAsync reports an admin account.
			info.CanSync = await IsAdminAccountAsync();
			return info;
		}

		[HttpPost]
		public async Task<PublicSuffixSyncResultUi> SyncPublicSuffixList()
		{
			var result = WebMapper.ToPublicSuffixSyncResultUi(await Proxies.PublicSuffixList.SyncPublicSuffixListAsync());
			// Unlike GetPublicSuffixListInfo, this sets CanSync to true without calling
			// IsAdminAccountAsync.
			result.Info.CanSync = true;
			return result;
		}

		[HttpPost]
		public async Task<DomainPolicyUi> SaveDomainPolicySettings(int userId, DomainPolicyUi policyModel)
		{
			// The cheap local checks run before the proxy round-trip. Both must pass before
			// UpdateUserSettings stores anything.
			ValidateExternalDnsSettings(policyModel);

			await ValidatePublicSuffixLocalAdditions(policyModel);

			await _userSettingsService.UpdateUserSettings(userId, UserSettings.DOMAIN_POLICY, policyModel, CurrentControl);

			var result = await GetDomainPolicySettings(userId);

			return result;
		}

		private static void ValidateExternalDnsSettings(DomainPolicyUi policyModel)
		{
			var resolverParse = ExternalDnsResolverList.Parse(policyModel.ExternalDnsResolvers);

			if (!resolverParse.IsValid)
			{
				throw new ApiException("External DNS resolvers: " + string.Join(" ", resolverParse.Errors));
			}

			// A list can parse without errors and still be empty, so this separately rejects
			// having no resolvers at all.
			if (resolverParse.Resolvers.Count == 0)
			{
				throw new ApiException("External DNS resolvers: add at least one public resolver, e.g. 8.8.8.8;8.8.4.4;1.1.1.1.");
			}

			// All three ranges are inclusive. For example, 500 ms and 30000 ms pass, while 499 ms
			// fails, and retries of 0 or 5 pass.
			if (policyModel.ExternalDnsTimeoutMs < 500 || policyModel.ExternalDnsTimeoutMs > 30000)
			{
				throw new ApiException("Resolver timeout must be between 500 and 30000 ms.");
			}

			if (policyModel.ExternalDnsRetries < 0 || policyModel.ExternalDnsRetries > 5)
			{
				throw new ApiException("Resolver retries must be between 0 and 5.");
			}

			if (policyModel.NewlyRegisteredDomainDays < 1 || policyModel.NewlyRegisteredDomainDays > 365)
			{
				throw new ApiException("Newly registered domain threshold must be between 1 and 365 days.");
			}
		}

		private async Task ValidatePublicSuffixLocalAdditions(DomainPolicyUi policyModel)
		{
			// A null, empty or whitespace-only value skips the proxy call and is accepted.
			if (string.IsNullOrWhiteSpace(policyModel.PublicSuffixLocalAdditions))
			{
				return;
			}

			var errors = await Proxies.PublicSuffixList.ValidatePublicSuffixLocalAdditionsAsync(policyModel.PublicSuffixLocalAdditions);

			// A null or empty error collection means the additions are valid. Otherwise the
			// messages are joined with spaces into one ApiException.
			if (errors is not null && errors.Any())
			{
				throw new ApiException("Public Suffix List local additions: " + string.Join(" ", errors));
			}
		}

		[HttpPost]
		public async Task<FtpPolicyUi> GetFtpPolicySettings(int userId)
		{
			// The settings name comes from the web servers proxy for this user rather than a fixed
			// constant, while SaveFtpPolicySettings writes to UserSettings.FTP_POLICY.
			var result = await _userSettingsService.GetUserSettings<FtpPolicyUi>(userId, await Proxies.WebServers.GetFtpPolicyAsync(userId));

			return result;
		}

		[HttpPost]
		public async Task<FtpPolicyUi> SaveFtpPolicySettings(int userId, FtpPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.FTP_POLICY, policyModel, CurrentControl);

			var result = await GetFtpPolicySettings(userId);

			return result;
		}

		[HttpPost]
		public Task<MailPolicyUi> GetMailPolicySettings(int userId)
		{
			return _userSettingsService.GetUserSettings<MailPolicyUi>(userId, UserSettings.MAIL_POLICY);
		}

		[HttpPost]
		public async Task<MailPolicyUi> SaveMailPolicySettings(int userId, MailPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.MAIL_POLICY, policyModel, CurrentControl);

			var result = await GetMailPolicySettings(userId);

			return result;
		}

		[HttpPost]
		public async Task<WebPolicyUi> GetWebPolicySettings(int userId)
		{
			var result = await _userSettingsService.GetUserSettings<WebPolicyUi>(userId, await Proxies.WebServers.GetWebPolicyAsync(userId));

			// The default only fills the returned object and is not written back to storage. As a
			// result, a saved empty list reads back as the default.
			if (string.IsNullOrEmpty(result.FileManagerSettings.EditableExtensions))
			{
				result.FileManagerSettings.EditableExtensions = AllowedEditExtensions;
			}

			return result;
		}

		[HttpPost]
		public async Task<WebPolicyUi> SaveWebPolicySettings(int userId, WebPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.WEB_POLICY, policyModel, CurrentControl);

			var result = await GetWebPolicySettings(userId);

			return result;
		}

		[HttpPost]
		public async Task<Dto.Common.KeyValueUi[]> GetAllPhpVersions()
		{
			var phpVersions = await Proxies.WebServers.GetAllPhpVersionsAsync();

			// Versions are ordered as strings, so "7.4" comes before "8.1", but "10.0" would sort
			// before "7.4". Each key is "5|" followed by the handler name.
			var result = phpVersions.Select(v => new Dto.Common.KeyValueUi()
			{
				Value = v.Version,
				Key = "5|" + v.HandlerName
			}).OrderBy(i => i.Value).ToArray();

			return result;
		}

		[HttpPost]
		public async Task AddAplyUrlRewriteForAllWebsitesSchedule(UrlRewriteRuleUi[] rules)
		{
			var scheduleTaskId = ScheduleTaskParamters.CommonUrlRewriteForAllWebsitesTask.TaskId;
			var rulesJsonParameter = ScheduleTaskParamters.CommonUrlRewriteForAllWebsitesTask.RulesJson;

			// This builds a one-time schedule that starts one minute from now, with a window
			// ending 23 hours from now. The clock is read separately for each of the three times.
			var scheduleInfo = new ScheduleInfo()
			{
				PackageId = 1,
				ScheduleName = await _scheduledTasksController.GetScheduleTaskBaseName(scheduleTaskId),
				TaskId = scheduleTaskId,
				ScheduleType = ScheduleType.Once,
				FromTime = _clock.GetCurrentInstant().ToDateTimeUtc(),
				ToTime = _clock.GetCurrentInstant().ToDateTimeUtc().AddHours(23),
				Interval = 3600,
				StartTime = _clock.GetCurrentInstant().ToDateTimeUtc().AddMinutes(1),
				MaxExecutionTime = 86400,
				Priority = SchedulePriority.Highest,
				Enabled = true,
				MonthDay = 1,
				WeekDays = ScheduleWeekDays.None,
				HistoriesNumber = 0,
				ScheduleId = 0,

				Parameters = new ScheduleTaskParameterInfo[]
				{
					new ()
					{
						// The rules travel to the task as a single string parameter holding their
						// Newtonsoft JSON serialization.
						TaskId = scheduleTaskId,
						DataType = ScheduleTaskParameterType.String,
						ParameterId = rulesJsonParameter,
						ParameterValue = Newtonsoft.Json.JsonConvert.SerializeObject(rules)
					}
				}
			};

			var result = await Proxies.Scheduler.AddScheduleAsync(scheduleInfo);

			// An error result from the scheduler is turned into an ApiException. On success the
			// method returns nothing.
			if (ApiExceptionHelper.IsError(result))
			{
				throw ApiExceptionHelper.CreateApiException(result);
			}
		}
	}
}
