using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Adobe.Configuration;
using TalleRex.Connectors.Adobe.Extensions;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Extensions;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Extensions;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Extensions;
using TalleRex.Connectors.Keeper;
using TalleRex.Connectors.Keeper.Extensions;
using TalleRex.Connectors.Slack.Configuration;
using TalleRex.Connectors.Slack.Extensions;
using TalleRex.Connectors.Zoom.Configuration;
using TalleRex.Connectors.Zoom.Extensions;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// What the connector services share: the registry of SaaS connectors, the organization's connections as the
/// connectors take them (settings from SettingsJson, secrets kept encrypted on the organization's item, since the
/// connections table only records that one exists), and the access check through the organization's space owner.
/// </summary>
internal static class ConnectorStore
{
    /// <summary>The organization item property that holds a connection's secrets (PropertyName is 50 long at most).</summary>
    private static string SecretProperty(int connectionId) => "ConnectorSecret." + connectionId;

    /// <summary>
    /// Registries built here per host configuration, where the host registered no connectors of its own; the
    /// connectors' endpoints and options are read from the "Connectors:&lt;Name&gt;" sections (Connectors:Slack...).
    /// </summary>
    private static readonly ConditionalWeakTable<object, ConnectorRegistry> Built = new();
    private static readonly object BuildLock = new();

    /// <summary>
    /// The host's <see cref="ConnectorRegistry"/>, or one over the host's <see cref="ISaaSConnector"/>s; where it has
    /// neither, one over the connectors of TalleRex.Connectors.Keeper, .Google, .Zoom, .Adobe, .DocuSign, .Claude and .Slack, kept for the host's life.
    /// </summary>
    public static ConnectorRegistry Registry(IServiceProvider services)
    {
        if (services.GetService<ConnectorRegistry>() is { } registry)
            return registry;
        var own = services.GetServices<ISaaSConnector>().ToList();
        if (own.Count > 0)
            return new ConnectorRegistry(own);

        var configuration = services.GetService<IConfiguration>();
        object key = configuration ?? BuildLock;
        lock (BuildLock)
        {
            if (!Built.TryGetValue(key, out registry))
            {
                registry = BuildRegistry(configuration);
                Built.Add(key, registry);
            }
        }
        return registry;
    }

    private static ConnectorRegistry BuildRegistry(IConfiguration? configuration)
    {
        var collection = new ServiceCollection();
        collection.AddLogging();
        collection.AddKeeperConnector().AddGoogleConnector().AddZoomConnector().AddAdobeConnector().AddDocuSignConnector()
            .AddSlackConnector().AddClaudeConnector();
        if (configuration != null)
        {
            var section = configuration.GetSection("Connectors");
            collection.Configure<KeeperOptions>(section.GetSection("Keeper"));
            collection.Configure<GoogleOptions>(section.GetSection("Google"));
            collection.Configure<ZoomOptions>(section.GetSection("Zoom"));
            collection.Configure<AdobeOptions>(section.GetSection("Adobe"));
            collection.Configure<DocuSignOptions>(section.GetSection("DocuSign"));
            collection.Configure<SlackOptions>(section.GetSection("Slack"));
            collection.Configure<ClaudeOptions>(section.GetSection("Claude"));
        }
        var provider = collection.BuildServiceProvider();
        // Each connector is made on its own, so one that can't start (options it refuses) leaves the others listed.
        var connectors = new List<ISaaSConnector>();
        foreach (var descriptor in collection.Where(d => d.ServiceType == typeof(ISaaSConnector) && d.ImplementationType != null))
        {
            try
            {
                connectors.Add((ISaaSConnector)ActivatorUtilities.CreateInstance(provider, descriptor.ImplementationType!));
            }
            catch (Exception)
            {
                // Left out of the catalogue; its connections answer that the connector is not installed.
            }
        }
        return new ConnectorRegistry(connectors);
    }

    /// <summary>
    /// The organization's item, after checking that the signed-in user reaches the owner of its space; throws where
    /// the organization is missing or out of reach.
    /// </summary>
    public static ServiceItemsEntity CheckOrganization(EnterpriseServerContext db, SecurityContext security, int orgItemId)
    {
        var item = db.ServiceItems.FirstOrDefault(i => i.ItemID == orgItemId)
            ?? throw new ArgumentException($"Organization {orgItemId} was not found.");
        var ownerId = db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => (int?)p.UserID).FirstOrDefault()
            ?? throw new ArgumentException($"The space of organization {orgItemId} was not found.");
        security.CheckUserAccess(db, ownerId);
        return item;
    }

    public static List<ConnectorConnectionEntity> Connections(EnterpriseServerContext db, int orgItemId, bool enabledOnly = false) =>
        db.ConnectorConnections.Where(c => c.OrgItemId == orgItemId && (!enabledOnly || c.IsEnabled))
            .OrderBy(c => c.DisplayName).ThenBy(c => c.Id).ToList();

    public static ConnectorConnectionEntity Connection(EnterpriseServerContext db, int orgItemId, int connectionId) =>
        db.ConnectorConnections.FirstOrDefault(c => c.Id == connectionId && c.OrgItemId == orgItemId)
            ?? throw new ArgumentException($"Connection {connectionId} of organization {orgItemId} was not found.");

    public static Dictionary<string, string> Settings(ConnectorConnectionEntity row)
    {
        var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (!string.IsNullOrWhiteSpace(row.SettingsJson))
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(row.SettingsJson) ?? new())
                settings[pair.Key] = pair.Value;
        return settings;
    }

    public static Dictionary<string, string> Secrets(EnterpriseServerContext db, ConnectorConnectionEntity row)
    {
        var secrets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var name = SecretProperty(row.Id);
        var stored = db.ServiceItemProperties.Where(p => p.ItemID == row.OrgItemId && p.PropertyName == name)
            .Select(p => p.PropertyValue).FirstOrDefault();
        if (!string.IsNullOrEmpty(stored))
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(CryptoUtils.DecryptForAgent(stored)) ?? new())
                secrets[pair.Key] = pair.Value;
        return secrets;
    }

    /// <summary>Stores the connection's secrets encrypted (none removes them); the caller saves.</summary>
    public static void SetSecrets(EnterpriseServerContext db, ConnectorConnectionEntity row, IDictionary<string, string>? secrets)
    {
        var name = SecretProperty(row.Id);
        var stored = db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == row.OrgItemId && p.PropertyName == name);
        if (secrets == null || secrets.Count == 0)
        {
            if (stored != null)
                db.ServiceItemProperties.Remove(stored);
            row.SecretExists = false;
            return;
        }
        var value = CryptoUtils.EncryptForAgent(JsonSerializer.Serialize(secrets));
        if (stored == null)
            db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = row.OrgItemId, PropertyName = name, PropertyValue = value });
        else
            stored.PropertyValue = value;
        row.SecretExists = true;
    }

    /// <summary>The connection as its connector takes it.</summary>
    public static ConnectorConnection ToConnection(EnterpriseServerContext db, ConnectorConnectionEntity row) => new()
    {
        ConnectionId = row.Id,
        OrgItemId = row.OrgItemId,
        ConnectorKey = row.ConnectorKey,
        DisplayName = row.DisplayName,
        ExternalOrgId = string.IsNullOrWhiteSpace(row.ExternalOrgId) ? null : row.ExternalOrgId,
        IsEnabled = row.IsEnabled,
        Secrets = Secrets(db, row),
        Settings = Settings(row),
    };

    /// <summary>The single capability flags a connector declares.</summary>
    public static IEnumerable<ConnectorCapabilities> Flags(ConnectorCapabilities capabilities) =>
        Enum.GetValues<ConnectorCapabilities>().Where(f => f != ConnectorCapabilities.None && capabilities.HasFlag(f));

    /// <summary>The organization's user accounts by the addresses a connector may name them by (email, UPN).</summary>
    public static Dictionary<string, int> AccountsByAddress(EnterpriseServerContext db, int orgItemId)
    {
        var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var a in db.ExchangeAccounts.Where(a => a.ItemID == orgItemId)
            .Select(a => new { a.AccountID, a.PrimaryEmailAddress, a.UserPrincipalName, a.AlternateEmailAddress }).ToList())
        {
            foreach (var address in new[] { a.PrimaryEmailAddress, a.UserPrincipalName, a.AlternateEmailAddress })
                if (!string.IsNullOrWhiteSpace(address))
                    map.TryAdd(address.Trim(), a.AccountID);
        }
        return map;
    }

    /// <summary>The address a connector knows an account by: its primary email, else its UPN.</summary>
    public static string? AccountAddress(EnterpriseServerContext db, int orgItemId, int accountId) =>
        db.ExchangeAccounts.Where(a => a.AccountID == accountId && a.ItemID == orgItemId)
            .Select(a => a.PrimaryEmailAddress ?? a.UserPrincipalName).FirstOrDefault();

    public static Base.Connectors.ConnectorActionResultInfo ToInfo(ConnectorActionResult r) =>
        new() { Success = r.Success, Message = r.Message, ExternalUserId = r.ExternalUserId };

    public static Base.Connectors.ConnectorActionResultInfo Fail(string message) => new() { Success = false, Message = message };
}
