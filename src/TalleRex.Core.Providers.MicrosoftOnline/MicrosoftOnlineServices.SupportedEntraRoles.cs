/*
 * Builds a fixed, ordered list of eight Entra directory roles from the role definitions Graph
 * returns for PIM. A curated list of alias and display-name pairs is matched against those
 * definitions by display name. Each matched pair is rewritten to hold the definition's lowercase
 * id. The rewritten list is then resolved against a case-insensitive id dictionary of the same
 * definitions. Pairs that found no definition still appear as placeholders, so the result keeps
 * the curated order and length whatever Graph returns.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Data;
using System.DirectoryServices.AccountManagement;
using System.Security.Authentication;
using System.Security.Cryptography;
using Aspose.Email;
using CsvHelper;
using CsvHelper.Configuration;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.CustomerSnapshotReport;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DataTable = System.Data.DataTable;
using DiagnosticsScope = TalleRex.Base.Helpers.Shared.DiagnosticsScope;
using GenericResource = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.GenericResource;
using ServiceHealth = TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth.ServiceHealth;
using Workspace = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics.Workspace;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    public async Task<DirectoryRole[]> GetSupportedEntraRoleAssignmentsPimExtended(CancellationToken ct = default)
    {
        using var scope = DiagnosticsScope.Start();

        // Graph actual roles/definitions
        var templates = await MsGraphApi.GetEntraRoleDefinitionsForPim(ct);
        
        // Definitions are keyed by trimmed id, ignoring case, and only the first of any duplicates
        // is kept; ignoring case here is what lets the lowercased ids written into rm below still
        // find their definitions.
        var fromGraphById = templates
            .GroupBy(t => t.Id?.Trim(), StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key!, g => g.First(), StringComparer.OrdinalIgnoreCase);

        // Get curated IDs (GUID + alias)
        IReadOnlyList<KeyValuePair<string, string>> rm =
            [
                new KeyValuePair<string, string>("Exchange", "Exchange administrator"),
                new KeyValuePair<string, string>("SharePoint", "SharePoint administrator"),
                new KeyValuePair<string, string>("Security", "Security administrator"),
                new KeyValuePair<string, string>("GlobalAdmin", "Global administrator"),
                new KeyValuePair<string, string>("Teams", "Teams administrator"),
                new KeyValuePair<string, string>("License", "License administrator"),
                new KeyValuePair<string, string>("CommerceAdmin", "Directory Writers"),
                new KeyValuePair<string, string>("UserPasswordReset", "Authentication administrator")
            ];

        // Once a pair is rewritten its value is an id, so a later definition with the same display
        // name no longer matches it and the first matching definition wins.
        foreach (var it in templates)
        {
            // Case is ignored, so a Graph name "Exchange Administrator" matches the curated
            // "Exchange administrator".
            var item = rm.SingleOrDefault(c => c.Value.Equals(it.DisplayName, StringComparison.OrdinalIgnoreCase));
            
            // With no match, SingleOrDefault yields a default pair whose Value is null, which this
            // check treats as not curated.
            if (string.IsNullOrEmpty(item.Value))
                continue;
            
            // A null id becomes an empty string; for example " ABC " becomes "abc".
            var id = it.Id?.Trim()?.ToLowerInvariant() ?? string.Empty;
            
            // The list is rebuilt with the matched pair replaced at the same position, so
            // ("Exchange", "Exchange administrator") becomes ("ExchangeId", "abc"); the renamed
            // key is not read afterwards.
            rm = rm.Select(c => c.Key.Equals(item.Key, StringComparison.OrdinalIgnoreCase)
                    ? new KeyValuePair<string, string>($"{item.Key}Id", id)
                    : c)
                .ToList();
        }
        
        // Entra template type value
        const string templateType = "BuiltInEntraRoles";

        // Each value is now either an id set by the loop or an untouched curated display name, and
        // normally only ids are found in fromGraphById.
        var currentRoles = rm.Select(x =>
        {
            var id = (x.Value ?? "").Trim();

            // The lookup ignores case, so "abc" finds the definition stored under "ABC". Id and
            // RoleTemplateId are then copied from the definition as returned, untrimmed. Type
            // takes the Graph template type's full name, with templateType only as a fallback.
            if (fromGraphById.TryGetValue(id, out var t))
                return new DirectoryRole
                {
                    Id = t.Id ?? "",
                    DisplayName = t.DisplayName ?? "",
                    Description = t.Description ?? "",
                    RoleTemplateId = t.Id ?? "",
                    Type = typeof(Microsoft.Graph.Models.DirectoryRoleTemplate).FullName ?? templateType
                };

            // This is the placeholder for a curated role with no matching definition:
            // RoleTemplateId holds the curated display name, such as "Teams administrator", and
            // the other text fields are empty.
            return new DirectoryRole
            {
                Id = "",
                DisplayName = "",
                Description = "",
                RoleTemplateId = id,
                Type = templateType
            };
        }).ToArray();

        // The array always has eight entries, one per curated pair, in the curated order.
        return currentRoles;
    }
}
