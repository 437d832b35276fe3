/*
 * Wraps proxy calls for Exchange organizations, accounts, distribution-list reports and the
 * email-protection report frequency. The paged fetch methods keep their latest result in instance
 * fields, and the matching Count methods read only those fields, ignoring their own parameters. A
 * Count call must therefore follow its fetch on the same instance, because before any fetch the
 * field is null.
 */
using System.Data;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Helpers
{
	public class ExchangeHelper
	{
		private readonly IProxyProvider Proxies;
		/// <summary>
		/// Last raw organizations result: table 0 holds the total count in its first cell, and
		/// table 1 holds the page rows.
		/// </summary>
		private DataSet _orgs;
		/// <summary>
		/// Last accounts page, holding both the page items and the total record count.
		/// </summary>
		private ExchangeAccountsPaged _accounts;

		public ExchangeHelper(IProxyProvider proxies)
		{
			Proxies = proxies;
		}
		/// <summary>
		/// The organization's own setting wins unless the settings are missing or set to Disabled.
		/// Only then is the package-level default frequency fetched.
		/// </summary>
		public async Task<EmailSecurityRecipientProtectionReportFrequencyEnum> GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(PeerRoleService peerRoleService, int itemId, int packageId)
		{
			var organizationGeneralSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsAsync(itemId);
			if (organizationGeneralSettings != null && organizationGeneralSettings.EmailProtectionReportFrequency != EmailSecurityRecipientProtectionReportFrequencyEnum.Disabled)
			{
				return organizationGeneralSettings.EmailProtectionReportFrequency;
			}

			var defaultSettings = await Proxies.Servers.GetDailyJournalEmailsSettingsFrequencyAsync(packageId);
			return defaultSettings;
		}

		public int GetExchangeOrganizationsPagedCount(int packageId, bool recursive, string filterColumn, string filterValue)
		{
			// The cast requires the count cell to hold a boxed int.
			return (int)_orgs.Tables[0].Rows[0][0];
		}

		public async Task<DataTable> GetExchangeOrganizationsPagedAsync(
			int packageId, bool recursive, string filterColumn, string filterValue, int maximumRows,
			int startRowIndex, string sortColumn)
		{
			if (!string.IsNullOrEmpty(filterValue))
			{
				// Wraps the filter in % wildcards on both sides, so "abc" becomes "%abc%" and
				// matches anywhere. A null or empty filter is passed on unchanged.
				filterValue = "%" + filterValue + "%";
			}

			// The proxy takes sortColumn, startRowIndex and maximumRows in the reverse order of
			// this method's parameters.
			_orgs = await Proxies.ExchangeServer.GetRawExchangeOrganizationsPagedAsync(packageId, recursive, filterColumn, filterValue,
						sortColumn, startRowIndex, maximumRows);

			return _orgs.Tables[1];
		}

		public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue)
		{
			return _accounts.RecordsCount;
		}

		public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(int itemId, string accountTypes, string filterColumn,
			string filterValue, int maximumRows, int startRowIndex, string sortColumn)
		{
			// Sets archiving to false and organizationLocationId to -1, then delegates to the full
			// overload.
			var exchangeAccounts = await GetExchangeAccountsPagedAsync(itemId, accountTypes, filterColumn, filterValue, maximumRows, startRowIndex, sortColumn, archiving: false, organizationLocationId: -1);
			return exchangeAccounts;
		}

		public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue, bool archiving)
		{
			return _accounts.RecordsCount;
		}

		public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(
			int itemId, string accountTypes, string filterColumn, string filterValue,
			int maximumRows, int startRowIndex, string sortColumn, bool archiving, bool populateEmailSecurity = false)
		{
			// Same delegation with organizationLocationId -1, keeping the caller's archiving and
			// email-security flags.
			var exchangeAccounts = await GetExchangeAccountsPagedAsync(itemId, accountTypes, filterColumn, filterValue, maximumRows, startRowIndex, sortColumn, archiving, organizationLocationId: -1, populateEmailSecurity: populateEmailSecurity);
			return exchangeAccounts;
		}
		public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue, bool archiving, int organizationLocationId)
		{
			return _accounts.RecordsCount;
		}

		public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(
			int itemId, string accountTypes, string filterColumn, string filterValue,
			int maximumRows, int startRowIndex, string sortColumn, bool archiving, int organizationLocationId, bool populateEmailSecurity = false)
		{
			// Same wildcard wrapping as for organizations.
			if (!string.IsNullOrEmpty(filterValue))
			{
				filterValue = "%" + filterValue + "%";
			}

			// Every account fetch overload ends here, so this is the only place that sets the
			// _accounts field the Count overloads read.
			_accounts = await Proxies.ExchangeServer.GetAccountsPagedAsync(itemId, accountTypes, filterColumn, filterValue,
						sortColumn, startRowIndex, maximumRows, archiving, organizationLocationId, populateEmailSecurity);

			return _accounts.PageItems;
		}

		public async Task GenerateExchangeDistributionListReportAsync(int itemId, string accountTypes, int packageId, string directory, string file)
		{
			await Proxies.ExchangeServer.GenerateDistributionListReportAsync(itemId, accountTypes, packageId, directory, file);
		}
	}
}
