/*
 * Wraps a remote Exchange mailbox administration API as plain C# methods, one synchronous and one
 * asynchronous method per operation. Each method posts to an "ExchangeServer/..." path resolved
 * through EnviromentHelper.GetUri and gets back an ApiResponse. If IsSuccess is false, it throws
 * the exception that response.GetException produces, so callers see failures as exceptions rather
 * than as status values. Getters return response.Data. Setters either post a single value or pack
 * their parameters into an anonymous object. The synchronous methods run the same call through
 * AsyncHelpers.RunSync, and the two variants of each pair must be kept in step by hand.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
	public partial class ExchangeServerProxy : ServiceProxy
	{
		/// <summary>
		/// Posts the domain string on its own as the request body; the single generic argument
		/// types that body as string, and nothing comes back on success.
		/// </summary>
		public void DeleteAuthoritativeDomain(string domain)
		{
			// RunSync receives the async lambda and returns its ApiResponse directly, so the
			// success check below runs on this thread after the request has produced a result.
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DeleteAuthoritativeDomain"), domain);
			});

			// Success is the only path that returns normally; any failed response becomes a thrown
			// exception, so callers that expect a boolean result will not get one.
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous twin of DeleteAuthoritativeDomain with the same path and body; a change to
		/// one should be copied to the other.
		/// </summary>
		public async Task DeleteAuthoritativeDomainAsync(string domain)
		{
			ApiResponse response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DeleteAuthoritativeDomain"), domain);
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Sends the account name as the entire body to the DeleteMailbox path; the code has the
		/// same shape as DisableMailbox, so only the path string tells the two apart.
		/// </summary>
		public void DeleteMailbox(string accountName)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DeleteMailbox"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Awaits the same DeleteMailbox request instead of wrapping it in RunSync.
		/// </summary>
		public async Task DeleteMailboxAsync(string accountName)
		{
			ApiResponse response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DeleteMailbox"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Same single-string body as DeleteMailbox but aimed at the DisableMailbox path; a wrong
		/// path here would still compile and would run the other operation.
		/// </summary>
		public void DisableMailbox(string accountName)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DisableMailbox"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		public async Task DisableMailboxAsync(string accountName)
		{
			ApiResponse response = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("ExchangeServer/DisableMailbox"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// The first generic argument is the type read into response.Data and the second types the
		/// request as object, so the bare account name string is posted as the body.
		/// </summary>
		public ExchangeMailbox GetMailboxGeneralSettings(string accountName)
	    {
		    ApiResponse<ExchangeMailbox> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxGeneralSettings"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			// Data is handed back exactly as received once IsSuccess is true; no further checks
			// happen here.
			return response.Data;
		}

		/// <summary>
		/// Asynchronous form of GetMailboxGeneralSettings with the identical path and generic
		/// arguments.
		/// </summary>
		public async Task<ExchangeMailbox> GetMailboxGeneralSettingsAsync(string accountName)
	    {
			ApiResponse<ExchangeMailbox> response = await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxGeneralSettings"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Reads calendar settings for one account, typed as ExchangeMailboxCalendarSettings, using
		/// the same string-as-object body as the other single-account getters.
		/// </summary>
		public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(string accountName)
	    {
		    ApiResponse<ExchangeMailboxCalendarSettings> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeMailboxCalendarSettings, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeMailboxCalendarSettings"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Awaits the calendar settings request directly; the path must match the synchronous
		/// version.
		/// </summary>
		public async Task<ExchangeMailboxCalendarSettings> GetExchangeMailboxCalendarSettingsAsync(string accountName)
	    {
			ApiResponse<ExchangeMailboxCalendarSettings> response = await SendPostRequestAsync<ExchangeMailboxCalendarSettings, object>(EnviromentHelper.GetUri("ExchangeServer/GetExchangeMailboxCalendarSettings"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Sends the whole array of names in one request rather than one call per account, and
		/// returns whatever array the response carries.
		/// </summary>
		public ExchangeMailbox[] GetMailboxesGeneralSettings(string[] accountsNames)
	    {
		    ApiResponse<ExchangeMailbox[]> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeMailbox[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesGeneralSettings"), accountsNames);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Asynchronous batch form; the array is posted typed as object, just as in the synchronous
		/// version.
		/// </summary>
		public async Task<ExchangeMailbox[]> GetMailboxesGeneralSettingsAsync(string[] accountsNames)
	    {
			ApiResponse<ExchangeMailbox[]> response = await SendPostRequestAsync<ExchangeMailbox[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxesGeneralSettings"), accountsNames);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Posts an array of account names and returns a string array from the response; nothing in
		/// this method filters or compares the two arrays.
		/// </summary>
		public string[] GetExistsMailboxes(string[] accountsNames)
	    {
		    ApiResponse<string[]> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetExistsMailboxes"), accountsNames);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Awaited form of GetExistsMailboxes with the same path and types.
		/// </summary>
		public async Task<string[]> GetExistsMailboxesAsync(string[] accountsNames)
	    {
			ApiResponse<string[]> response = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetExistsMailboxes"), accountsNames);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Sends three values as one body; this setter uses the non-generic SendPostRequestAsync
		/// overload and returns nothing.
		/// </summary>
		public void SetMailboxGeneralSettings(string accountName, bool hideFromAddressBook, bool disabled)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				// Anonymous-object members take their names from the parameters, so renaming a
				// parameter also renames the field the server receives.
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxGeneralSettings"), new
                {
                    accountName,
                    hideFromAddressBook,
                    disabled
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Same three-member body as the synchronous setter; the parameter names have to stay
		/// identical in both for the payloads to match.
		/// </summary>
		public async Task SetMailboxGeneralSettingsAsync(string accountName, bool hideFromAddressBook, bool disabled)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxGeneralSettings"), new
                {
                    accountName,
                    hideFromAddressBook,
                    disabled
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// The key member here is named id, not accountName, and the settings object is nested
		/// inside the body as a member named calendarSettings.
		/// </summary>
		public void SetCalendarSettings(string id, ExchangeMailboxCalendarSettings calendarSettings)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetCalendarSettings"), new
                {
                    id,
                    calendarSettings
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Awaited twin of SetCalendarSettings; it sends the same id and calendarSettings members.
		/// </summary>
		public async Task SetCalendarSettingsAsync(string id, ExchangeMailboxCalendarSettings calendarSettings)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetCalendarSettings"), new
                {
                    id,
                    calendarSettings
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// This endpoint returns the same ExchangeMailbox type as the general and advanced getters,
		/// so only the path string decides which settings are requested.
		/// </summary>
		public ExchangeMailbox GetMailboxMailFlowSettings(string accountName)
	    {
		    ApiResponse<ExchangeMailbox> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxMailFlowSettings"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Asynchronous mail-flow getter; it posts the account name typed as object.
		/// </summary>
		public async Task<ExchangeMailbox> GetMailboxMailFlowSettingsAsync(string accountName)
	    {
			ApiResponse<ExchangeMailbox> response = await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxMailFlowSettings"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// All eight values are sent every time. For example, forwardingAccountName and
		/// forwardToBoth go out even when enableForwarding is false, and any null arrays are passed
		/// along without being checked here.
		/// </summary>
		public void SetMailboxMailFlowSettings(string accountName, bool enableForwarding, string forwardingAccountName, bool forwardToBoth,
								string[] sendOnBehalfAccounts,
								string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				// Member names and values come straight from the parameters; no defaults are
				// filled in and no values are combined before sending.
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxMailFlowSettings"), new
                {
                    accountName,
                    enableForwarding,
                    forwardingAccountName,
                    forwardToBoth,
                    sendOnBehalfAccounts,
                    acceptAccounts,
                    rejectAccounts,
                    requireSenderAuthentication
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous mail-flow setter with the same eight-member body, which must be kept
		/// identical to the synchronous one.
		/// </summary>
		public async Task SetMailboxMailFlowSettingsAsync(string accountName, bool enableForwarding, string forwardingAccountName, bool forwardToBoth,
								string[] sendOnBehalfAccounts,
								string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxMailFlowSettings"), new
                {
                    accountName,
                    enableForwarding,
                    forwardingAccountName,
                    forwardToBoth,
                    sendOnBehalfAccounts,
                    acceptAccounts,
                    rejectAccounts,
                    requireSenderAuthentication
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Third getter that returns ExchangeMailbox, this one from the advanced-settings path.
		/// </summary>
		public ExchangeMailbox GetMailboxAdvancedSettings(string accountName)
	    {
		    ApiResponse<ExchangeMailbox> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxAdvancedSettings"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Awaited form of the advanced-settings getter.
		/// </summary>
		public async Task<ExchangeMailbox> GetMailboxAdvancedSettingsAsync(string accountName)
	    {
			ApiResponse<ExchangeMailbox> response = await SendPostRequestAsync<ExchangeMailbox, object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxAdvancedSettings"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Sizes whose parameter names end in KB, plus the day, recipient and duration counts, are
		/// passed through unchanged. No unit conversion or range check happens here, and the long
		/// and int types carry into the payload as declared.
		/// </summary>
		public void SetMailboxAdvancedSettings(
			string organizationId,
			string accountName,
			bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync,
			long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays, int maxRecipients,
			int maxSendMessageSizeKB, int maxReceiveMessageSizeKB, bool enabledLitigationHold, long recoverabelItemsSpace,
			long recoverabelItemsWarning, string litigationHoldUrl, string litigationHoldMsg, int litigationHoldDuration)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				// The server matches these twenty members by name, so any parameter rename,
				// spelling included, changes the payload.
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxAdvancedSettings"), new
                {
                    organizationId,
                    accountName,
                    enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                    issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays, maxRecipients,
                    maxSendMessageSizeKB, maxReceiveMessageSizeKB, enabledLitigationHold, recoverabelItemsSpace,
                    recoverabelItemsWarning, litigationHoldUrl, litigationHoldMsg, litigationHoldDuration
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous advanced-settings setter; its parameter list and body must match the
		/// synchronous version member for member.
		/// </summary>
		public async Task SetMailboxAdvancedSettingsAsync(
			string organizationId,
			string accountName,
			bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync,
			long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays, int maxRecipients,
			int maxSendMessageSizeKB, int maxReceiveMessageSizeKB, bool enabledLitigationHold, long recoverabelItemsSpace,
			long recoverabelItemsWarning, string litigationHoldUrl, string litigationHoldMsg, int litigationHoldDuration)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxAdvancedSettings"), new
                {
                    organizationId,
                    accountName,
                    enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                    issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays, maxRecipients,
                    maxSendMessageSizeKB, maxReceiveMessageSizeKB, enabledLitigationHold, recoverabelItemsSpace,
                    recoverabelItemsWarning, litigationHoldUrl, litigationHoldMsg, litigationHoldDuration
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Returns an array of ExchangeEmailAddress for one account, using the same
		/// string-as-object body pattern as the other getters.
		/// </summary>
		public ExchangeEmailAddress[] GetMailboxEmailAddresses(string accountName)
	    {
		    ApiResponse<ExchangeEmailAddress[]> response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxEmailAddresses"), accountName);
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Awaited form of GetMailboxEmailAddresses.
		/// </summary>
		public async Task<ExchangeEmailAddress[]> GetMailboxEmailAddressesAsync(string accountName)
	    {
			ApiResponse<ExchangeEmailAddress[]> response = await SendPostRequestAsync<ExchangeEmailAddress[], object>(EnviromentHelper.GetUri("ExchangeServer/GetMailboxEmailAddresses"), accountName);
			if (!response.IsSuccess) {
				throw response.GetException();
			}

			return response.Data;
		}

		/// <summary>
		/// Posts the account name together with the full address array in one body, and returns
		/// nothing.
		/// </summary>
		public void SetMailboxEmailAddresses(string accountName, string[] emailAddresses)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxEmailAddresses"), new
                {
                    accountName,
                    emailAddresses
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous version, sending the same accountName and emailAddresses members.
		/// </summary>
		public async Task SetMailboxEmailAddressesAsync(string accountName, string[] emailAddresses)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxEmailAddresses"), new
                {
                    accountName,
                    emailAddresses
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Sends one address as emailAddress alongside the account name, rather than as an array.
		/// </summary>
		public void SetMailboxPrimaryEmailAddress(string accountName, string emailAddress)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxPrimaryEmailAddress"), new
                {
                    accountName,
                    emailAddress
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Awaited form of SetMailboxPrimaryEmailAddress with the same two-member body.
		/// </summary>
		public async Task SetMailboxPrimaryEmailAddressAsync(string accountName, string emailAddress)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxPrimaryEmailAddress"), new
                {
                    accountName,
                    emailAddress
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// The type is a free-form string and is sent without being checked against any set of
		/// values here.
		/// </summary>
		public void SetMailboxType(string accountName, string type)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxType"), new
                {
                    accountName,
                    type
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous SetMailboxType, posting the same accountName and type members.
		/// </summary>
		public async Task SetMailboxTypeAsync(string accountName, string type)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxType"), new
                {
                    accountName,
                    type
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Mixes string arrays for send-as, full-access and on-behalf accounts with ExchangeAccount
		/// arrays for calendar and contact accounts, so the two kinds are serialized differently.
		/// </summary>
		public void SetMailboxPermissions(string organizationId, string accountName, string[] sendAsAccounts,
					string[] fullAccessAccounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
		{
			ApiResponse response = AsyncHelpers.RunSync(async () => {
				// All seven members are sent as given, including organizationId.
				return await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxPermissions"), new
                {
                    organizationId,
                    accountName,
                    sendAsAccounts,
                    fullAccessAccounts,
                    onBehalfOfAccounts,
                    calendarAccounts,
                    contactAccounts
                });
			});

			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

		/// <summary>
		/// Asynchronous permissions setter; its member names and types must stay aligned with the
		/// synchronous one above.
		/// </summary>
		public async Task SetMailboxPermissionsAsync(string organizationId, string accountName, string[] sendAsAccounts,
					string[] fullAccessAccounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
		{
			ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/SetMailboxPermissions"), new
                {
                    organizationId,
                    accountName,
                    sendAsAccounts,
                    fullAccessAccounts,
                    onBehalfOfAccounts,
                    calendarAccounts,
                    contactAccounts
                });
			if (!response.IsSuccess) {
				throw response.GetException();
			}
		}

	}
}
