/*
 * Reads Azure SQL configuration from the Azure Resource Manager REST API for the subscription held
 * by the base client: servers, firewall rules, databases, transparent data encryption state,
 * server auditing settings and backup retention policies. Every method follows the same steps. It
 * takes headers from GetRequiredHeaders, builds a resource path from SubscriptionId and the given
 * names, and awaits RequestManager.Get on a thread-pool task. It then blocks for the result, so
 * callers get a plain synchronous API. The methods share no state beyond what the base class
 * provides and can be called in any order.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
	public class AzureRestApiClientSql : AzureRestApiClientBase
	{
		/// <summary>
		/// One API version is used by all seven SQL requests, so changing it moves every endpoint
		/// together.
		/// </summary>
		private const string ApiVersionSql = "2021-11-01";

		public AzureRestApiClientSql(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
			: base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
		{
		}

		/// <summary>
		/// Lists servers across the whole subscription rather than one resource group. It returns
		/// null rather than an empty array when the response wrapper is null.
		/// </summary>
		public AzureSqlServerItem[] GetSqlServersWithProperties()
		{
			var headerParameters = GetRequiredHeaders();
			// Running the await inside Task.Run means its continuation does not need the caller's
			// synchronization context, which blocking on Result would otherwise hold; any failure
			// surfaces as an AggregateException from Result.
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlServers>($"/subscriptions/{SubscriptionId}/providers/Microsoft.Sql/servers?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result?.Items;
		}

		/// <summary>
		/// The resource group and server names are inserted into the path as given, so they must
		/// already be valid path segments, for example the values read from a server item returned
		/// by GetSqlServersWithProperties.
		/// </summary>
		public AzureSqlFirewallRuleItem[] GetSqlServerFirewallRules(string resourceGroupName, string serverName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlFirewallRules>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/firewallRules?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result?.Items;
		}

		/// <summary>
		/// Same null-propagation rule as the other list methods: a null response wrapper yields
		/// null, not an empty array.
		/// </summary>
		public AzureSqlDatabaseItem[] GetSqlDatabases(string resourceGroupName, string serverName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlDatabases>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/databases?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result?.Items;
		}

		/// <summary>
		/// The fixed segment "current" addresses the single encryption setting of the database; the
		/// deserialized object is returned directly, with no wrapper to unpack.
		/// </summary>
		public AzureSqlTdeState GetSqlDatabaseTde(string resourceGroupName, string serverName, string databaseName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlTdeState>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/databases/{databaseName}/transparentDataEncryption/current?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result;
		}

		/// <summary>
		/// Auditing settings are read from the server's "default" child resource, so database-level
		/// auditing is not covered here.
		/// </summary>
		public AzureSqlServerAuditingSettings GetSqlServerAuditingSettings(string resourceGroupName, string serverName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlServerAuditingSettings>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/auditingSettings/default?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result;
		}

		/// <summary>
		/// Short-term and long-term retention use separate "default" policy resources under the
		/// database, hence two nearly identical methods.
		/// </summary>
		public AzureSqlShortTermRetentionPolicy GetSqlDatabaseShortTermRetention(string resourceGroupName, string serverName, string databaseName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlShortTermRetentionPolicy>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/databases/{databaseName}/backupShortTermRetentionPolicies/default?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result;
		}

		public AzureSqlLongTermRetentionPolicy GetSqlDatabaseLongTermRetention(string resourceGroupName, string serverName, string databaseName)
		{
			var headerParameters = GetRequiredHeaders();
			var result = Task.Run(async () =>
			{
				return await RequestManager.Get<AzureSqlLongTermRetentionPolicy>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/databases/{databaseName}/backupLongTermRetentionPolicies/default?api-version={ApiVersionSql}", "application/json", headerParameters);
			}).Result;

			return result;
		}
	}
}
