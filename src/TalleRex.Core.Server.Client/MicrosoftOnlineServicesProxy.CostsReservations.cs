/*
 * Sends cost, metric, storage, reservation, SQL firewall, Defender and MySQL queries for an
 * organization to matching MicrosoftOnlineServices routes on the server, using the inherited
 * SendPostRequestAsync. Every method works the same way: it builds the route with
 * EnviromentHelper.GetUri and posts either the settings alone or an anonymous object holding the
 * settings plus the call's arguments. When IsSuccess is false it throws the exception from
 * GetException; otherwise it returns Data untouched. Most queries come in pairs: a blocking
 * version that runs the post through AsyncHelpers.RunSync, and an async version that awaits it.
 * The advisor query exists only in async form, and the methods keep no state of their own, so they
 * can be called in any order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// This advisor query has no blocking counterpart here. Category is forwarded as a plain string
    /// and is not checked against any list before posting.
    /// </summary>
    public async Task<AzureAdvisorRecommendationItem[]> GetAdvisorRecommendationsByCategoryAsync(OrganizationO365Settings o365Settings, string category)
    {
        // The anonymous object's property names come from the variable names, so the posted object
        // carries o365Settings and category fields. Renaming either parameter renames the field it
        // is posted under.
        var result = await SendPostRequestAsync<AzureAdvisorRecommendationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdvisorRecommendationsByCategory"),
            new { o365Settings, category }).ConfigureAwait(false);
        // A failed response is never handed back to the caller. The result wrapper is turned into
        // an exception, so callers only ever see Data from a successful call.
        if (!result.IsSuccess)
        {
            // The exception comes from the failed result itself. In the async methods it surfaces
            // when the returned task is awaited, not when the method is first called.
            throw result.GetException();
        }
        // Data is returned as received, with no null or empty check. An empty array or a null from
        // the server therefore reaches the caller unchanged.
        return result.Data;
    }

    /// <summary>
    /// This is the blocking twin of GetAzureCostsAsync. Both post the same seven arguments to the
    /// same route, so any change to one payload has to be made in the other as well.
    /// </summary>
    public AzureCostQueryResult GetAzureCosts(OrganizationO365Settings o365Settings, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
    {
        // RunSync hands back the finished response, so the calling thread is held until the post
        // completes. The lambda lets RunSync create the task itself, rather than receiving one
        // already started.
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureCostQueryResult, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureCosts"),
            new { o365Settings, from, to, groupDimension, groupTagKey, daily, amortized }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The from and to values are sent as given, with no check that from precedes to. The daily and
    /// amortized flags are forwarded but not interpreted here.
    /// </summary>
    public async Task<AzureCostQueryResult> GetAzureCostsAsync(OrganizationO365Settings o365Settings, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
    {
        // ConfigureAwait(false) lets the remainder run without returning to the caller's
        // synchronization context. The rest of the method needs no such context, since it only
        // inspects the result.
        var result = await SendPostRequestAsync<AzureCostQueryResult, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureCosts"),
            new { o365Settings, from, to, groupDimension, groupTagKey, daily, amortized }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// All ten query arguments pass through unchanged. The int top is sent as is, so a zero or
    /// negative value reaches the server without a check here.
    /// </summary>
    public AzureMetricQueryResult GetAzureResourceMetrics(OrganizationO365Settings o365Settings, string resourceId, string metricNames, string aggregation, DateTime from, DateTime to, string interval, string filter, int top, string orderBy)
    {
        // This follows the same blocking pattern as GetAzureCosts, with the whole argument set
        // wrapped into one anonymous object.
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureMetricQueryResult, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourceMetrics"),
            new { o365Settings, resourceId, metricNames, aggregation, from, to, interval, filter, top, orderBy }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetAzureResourceMetrics, and its route and posted fields must stay
    /// identical to the blocking version.
    /// </summary>
    public async Task<AzureMetricQueryResult> GetAzureResourceMetricsAsync(OrganizationO365Settings o365Settings, string resourceId, string metricNames, string aggregation, DateTime from, DateTime to, string interval, string filter, int top, string orderBy)
    {
        var result = await SendPostRequestAsync<AzureMetricQueryResult, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourceMetrics"),
            new { o365Settings, resourceId, metricNames, aggregation, from, to, interval, filter, top, orderBy }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The storage account is identified by resource group name and account name, both posted as
    /// plain strings next to the settings.
    /// </summary>
    public AzureStorageTierUsage GetStorageTierUsage(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureStorageTierUsage, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageTierUsage"),
            new { o365Settings, resourceGroupName, accountName }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetStorageTierUsage and posts the same three fields to the same
    /// route.
    /// </summary>
    public async Task<AzureStorageTierUsage> GetStorageTierUsageAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
    {
        var result = await SendPostRequestAsync<AzureStorageTierUsage, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageTierUsage"),
            new { o365Settings, resourceGroupName, accountName }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The lookBackPeriod value travels as an opaque string, and this method does nothing to
    /// validate it.
    /// </summary>
    public AzureReservationRecommendationItem[] GetReservationRecommendations(OrganizationO365Settings o365Settings, string lookBackPeriod)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureReservationRecommendationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetReservationRecommendations"),
            new { o365Settings, lookBackPeriod }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetReservationRecommendations, so the lookBackPeriod field name
    /// must match between the two.
    /// </summary>
    public async Task<AzureReservationRecommendationItem[]> GetReservationRecommendationsAsync(OrganizationO365Settings o365Settings, string lookBackPeriod)
    {
        var result = await SendPostRequestAsync<AzureReservationRecommendationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetReservationRecommendations"),
            new { o365Settings, lookBackPeriod }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// Unlike the calls that carry arguments, this one posts the settings object itself as the
    /// body, not wrapped under an o365Settings field. Its posted shape therefore differs from calls
    /// such as GetAzureCosts.
    /// </summary>
    public AzureReservationItem[] GetPartnerReservations(OrganizationO365Settings o365Settings)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureReservationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerReservations"),
            o365Settings));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This keeps the same unwrapped body as GetPartnerReservations, so both versions post the
    /// settings object directly.
    /// </summary>
    public async Task<AzureReservationItem[]> GetPartnerReservationsAsync(OrganizationO365Settings o365Settings)
    {
        var result = await SendPostRequestAsync<AzureReservationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerReservations"),
            o365Settings).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The call needs both the reservation order id and the reservation id. The daily flag and the
    /// from/to range are forwarded as given, with no ordering check.
    /// </summary>
    public AzureReservationUtilizationItem[] GetPartnerReservationUtilization(OrganizationO365Settings o365Settings, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureReservationUtilizationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerReservationUtilization"),
            new { o365Settings, reservationOrderId, reservationId, daily, from, to }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetPartnerReservationUtilization and posts the same six fields.
    /// </summary>
    public async Task<AzureReservationUtilizationItem[]> GetPartnerReservationUtilizationAsync(OrganizationO365Settings o365Settings, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
    {
        var result = await SendPostRequestAsync<AzureReservationUtilizationItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerReservationUtilization"),
            new { o365Settings, reservationOrderId, reservationId, daily, from, to }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The SQL server is identified by resource group name and server name, both posted alongside
    /// the settings.
    /// </summary>
    public AzureSqlFirewallRuleItem[] GetSqlServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureSqlFirewallRuleItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServerFirewallRules"),
            new { o365Settings, resourceGroupName, serverName }));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetSqlServerFirewallRules, posting the same three fields to the
    /// same route.
    /// </summary>
    public async Task<AzureSqlFirewallRuleItem[]> GetSqlServerFirewallRulesAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        var result = await SendPostRequestAsync<AzureSqlFirewallRuleItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServerFirewallRules"),
            new { o365Settings, resourceGroupName, serverName }).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// Only the settings are posted, unwrapped, in the same way as GetPartnerReservations.
    /// </summary>
    public AzureDefenderPlanItem[] GetDefenderPlans(OrganizationO365Settings o365Settings)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureDefenderPlanItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderPlans"),
            o365Settings));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetDefenderPlans and keeps the same unwrapped settings body.
    /// </summary>
    public async Task<AzureDefenderPlanItem[]> GetDefenderPlansAsync(OrganizationO365Settings o365Settings)
    {
        var result = await SendPostRequestAsync<AzureDefenderPlanItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderPlans"),
            o365Settings).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This returns a single score object rather than an array, but it still posts just the
    /// settings as the body.
    /// </summary>
    public AzureDefenderSecureScore GetDefenderSecureScore(OrganizationO365Settings o365Settings)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureDefenderSecureScore, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderSecureScore"),
            o365Settings));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetDefenderSecureScore, and a failure is raised when the task is
    /// awaited.
    /// </summary>
    public async Task<AzureDefenderSecureScore> GetDefenderSecureScoreAsync(OrganizationO365Settings o365Settings)
    {
        var result = await SendPostRequestAsync<AzureDefenderSecureScore, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderSecureScore"),
            o365Settings).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// The contacts list is fetched with the settings alone as the body, using the same blocking
    /// pattern as the other Defender queries.
    /// </summary>
    public AzureDefenderSecurityContactItem[] GetDefenderSecurityContacts(OrganizationO365Settings o365Settings)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureDefenderSecurityContactItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderSecurityContacts"),
            o365Settings));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetDefenderSecurityContacts, posting the same unwrapped settings.
    /// </summary>
    public async Task<AzureDefenderSecurityContactItem[]> GetDefenderSecurityContactsAsync(OrganizationO365Settings o365Settings)
    {
        var result = await SendPostRequestAsync<AzureDefenderSecurityContactItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderSecurityContacts"),
            o365Settings).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This lists MySQL flexible servers by posting the settings alone. There are no filter
    /// arguments, so any narrowing of the list has to happen after it returns.
    /// </summary>
    public AzureMySqlServerItem[] GetMySqlFlexibleServers(OrganizationO365Settings o365Settings)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureMySqlServerItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMySqlFlexibleServers"),
            o365Settings));
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }

    /// <summary>
    /// This is the async twin of GetMySqlFlexibleServers, returning Data unchanged once the
    /// response reports success.
    /// </summary>
    public async Task<AzureMySqlServerItem[]> GetMySqlFlexibleServersAsync(OrganizationO365Settings o365Settings)
    {
        var result = await SendPostRequestAsync<AzureMySqlServerItem[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMySqlFlexibleServers"),
            o365Settings).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            throw result.GetException();
        }
        return result.Data;
    }
}
