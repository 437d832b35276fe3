using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// The bot's AI tool (MCP) servers. A user's own servers (McpServers) serve it and every user below it; a user below
/// keeps its changes to an inherited server (a row of OrganizationMcpServers naming that server) and servers of its
/// own (a row naming none) in OrganizationMcpServers. An API key is never handed back to a page: an item read here
/// carries none and says by UseExistingServiceApiKey that one is stored, and a save with that flag keeps it.
/// </summary>
public class McpServersController : IMcpServersController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public McpServersController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public async Task<McpServerPolicyItem> AddMcpServer(int userId, McpServerPolicyItem server)
    {
        _security.CheckUserAccess(_db, userId);
        Validate(server);
        var row = new McpServersEntity { UserID = userId };
        Apply(row, server, keepKey: false);
        _db.McpServers.Add(row);
        await _db.SaveChangesAsync();
        return ToItem(row, withSecret: false);
    }

    public async Task UpdateMcpServer(int userId, McpServerPolicyItem server)
    {
        _security.CheckUserAccess(_db, userId);
        Validate(server);
        var row = await _db.McpServers.FirstOrDefaultAsync(s => s.McpServerId == server.Id && s.UserID == userId)
            ?? throw new InvalidOperationException($"MCP server {server.Id} of user {userId} is not found.");
        Apply(row, server, keepKey: true);
        await _db.SaveChangesAsync();
    }

    /// <summary>The organizations' changes to the server go with it.</summary>
    public async Task DeleteMcpServer(int userId, int mcpServerId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = await _db.McpServers.FirstOrDefaultAsync(s => s.McpServerId == mcpServerId && s.UserID == userId)
            ?? throw new InvalidOperationException($"MCP server {mcpServerId} of user {userId} is not found.");
        _db.OrganizationMcpServers.RemoveRange(_db.OrganizationMcpServers.Where(o => o.McpServerId == mcpServerId));
        _db.McpServers.Remove(row);
        await _db.SaveChangesAsync();
    }

    public async Task<McpServerPolicyItem> GetMcpServer(int userId, int mcpServerId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = await _db.McpServers.AsNoTracking().FirstOrDefaultAsync(s => s.McpServerId == mcpServerId && s.UserID == userId);
        return row == null ? null : ToItem(row, withSecret: false);
    }

    public async Task<List<McpServerPolicyItem>> GetMcpServers(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return (await OwnServers(_db, userId)).Select(r => ToItem(r, withSecret: false)).ToList();
    }

    /// <summary>
    /// The servers as the user below sees them: each inherited server with the user's changes laid over it (its Id),
    /// then the user's own servers (Id 0).
    /// </summary>
    public async Task<List<McpServerPolicyItem>> GetOrganizationMcpServers(int organizationUserId)
    {
        _security.CheckUserAccess(_db, organizationUserId);
        return await Merged(_db, organizationUserId, withSecrets: false, enabledOnly: false);
    }

    /// <summary>
    /// The list replaces the user's changes: an item with the Id of an inherited server is kept as the change to that
    /// server, any other item as a server of the user's own (matched to a stored one by name, so its key can be kept).
    /// </summary>
    public async Task SaveOrganizationMcpServers(int organizationUserId, List<McpServerPolicyItem> servers)
    {
        _security.CheckUserAccess(_db, organizationUserId);
        servers ??= [];
        foreach (var s in servers)
            Validate(s);
        var inherited = (await InheritedServers(_db, organizationUserId)).Select(s => s.McpServerId).ToHashSet();
        bool IsInherited(McpServerPolicyItem s) => s.Id > 0 && inherited.Contains(s.Id);
        var duplicate = servers.Where(s => !IsInherited(s)).GroupBy(s => s.Name.Trim(), StringComparer.OrdinalIgnoreCase).FirstOrDefault(g => g.Count() > 1);
        if (duplicate != null)
            throw new ArgumentException($"Two MCP servers are named \"{duplicate.Key}\".");

        var rows = await _db.OrganizationMcpServers.Where(o => o.OrganizationUserID == organizationUserId).ToListAsync();
        var kept = new HashSet<OrganizationMcpServersEntity>();
        foreach (var server in servers)
        {
            var row = IsInherited(server)
                ? rows.FirstOrDefault(r => r.McpServerId == server.Id)
                : rows.FirstOrDefault(r => r.McpServerId == null && string.Equals(r.Name, server.Name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (row == null)
            {
                row = new OrganizationMcpServersEntity { OrganizationUserID = organizationUserId, McpServerId = IsInherited(server) ? server.Id : null };
                _db.OrganizationMcpServers.Add(row);
            }
            Apply(row, server);
            kept.Add(row);
        }
        _db.OrganizationMcpServers.RemoveRange(rows.Where(r => !kept.Contains(r)));
        await _db.SaveChangesAsync();
    }

    /// <summary>The servers the user's bot may use now: the merged list without the switched-off ones, keys included.</summary>
    public async Task<List<McpServerPolicyItem>> GetEffectiveMcpServers(int organizationUserId)
    {
        _security.CheckUserAccess(_db, organizationUserId);
        return await Merged(_db, organizationUserId, withSecrets: true, enabledOnly: true);
    }

    internal static Task<List<McpServersEntity>> OwnServers(EnterpriseServerContext db, int userId) =>
        db.McpServers.AsNoTracking().Where(s => s.UserID == userId).OrderBy(s => s.Name).ToListAsync();

    /// <summary>The servers of the users above, nearest owner first.</summary>
    internal static async Task<List<McpServersEntity>> InheritedServers(EnterpriseServerContext db, int userId)
    {
        var owners = new List<int>();
        var current = await db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefaultAsync();
        for (var depth = 0; current.HasValue && depth < 64 && !owners.Contains(current.Value); depth++)
        {
            owners.Add(current.Value);
            var id = current.Value;
            current = await db.Users.Where(u => u.UserID == id).Select(u => u.OwnerID).FirstOrDefaultAsync();
        }
        var rows = await db.McpServers.AsNoTracking().Where(s => owners.Contains(s.UserID)).ToListAsync();
        return rows.OrderBy(r => owners.IndexOf(r.UserID)).ThenBy(r => r.Name).ToList();
    }

    internal static async Task<List<McpServerPolicyItem>> Merged(EnterpriseServerContext db, int userId, bool withSecrets, bool enabledOnly)
    {
        var changes = await db.OrganizationMcpServers.AsNoTracking().Where(o => o.OrganizationUserID == userId).ToListAsync();
        var list = new List<McpServerPolicyItem>();
        foreach (var server in await InheritedServers(db, userId))
        {
            var item = ToItem(server, withSecrets);
            var change = changes.FirstOrDefault(c => c.McpServerId == server.McpServerId);
            if (change != null)
                Overlay(item, change, withSecrets);
            list.Add(item);
        }
        foreach (var own in changes.Where(c => c.McpServerId == null).OrderBy(c => c.Name))
        {
            var item = new McpServerPolicyItem { Id = 0, Transport = "Http", Enabled = false };
            Overlay(item, own, withSecrets);
            list.Add(item);
        }
        return enabledOnly ? list.Where(i => i.Enabled).ToList() : list;
    }

    internal static McpServerPolicyItem ToItem(McpServersEntity row, bool withSecret) => new()
    {
        Id = row.McpServerId,
        Name = row.Name ?? string.Empty,
        Transport = string.IsNullOrWhiteSpace(row.Transport) ? "Http" : row.Transport,
        Endpoint = row.Url ?? string.Empty,
        Enabled = row.Enabled,
        PerUserIdentity = row.PerUserIdentity,
        AllReadOnly = row.AllReadOnly,
        ServiceApiKey = withSecret ? row.ServiceApiKey : null,
        UseExistingServiceApiKey = !string.IsNullOrEmpty(row.ServiceApiKey),
        Agents = Split(row.Agents),
        AllowedTools = Split(row.AllowedTools),
        ReadOnlyTools = Split(row.ReadOnlyTools),
        IndicatorOnlyActions = Split(row.IndicatorOnlyActions),
    };

    /// <summary>A change row over an item: what the row holds replaces the item's, an empty list or null flag leaves it.</summary>
    private static void Overlay(McpServerPolicyItem item, OrganizationMcpServersEntity row, bool withSecret)
    {
        if (!string.IsNullOrWhiteSpace(row.Name)) item.Name = row.Name;
        if (!string.IsNullOrWhiteSpace(row.Transport)) item.Transport = row.Transport;
        if (!string.IsNullOrWhiteSpace(row.Url)) item.Endpoint = row.Url;
        item.Enabled = row.Enabled;
        if (row.AllReadOnly.HasValue) item.AllReadOnly = row.AllReadOnly.Value;
        if (row.PerUserIdentity.HasValue) item.PerUserIdentity = row.PerUserIdentity.Value;
        if (!string.IsNullOrEmpty(row.ServiceApiKey))
        {
            item.UseExistingServiceApiKey = true;
            item.ServiceApiKey = withSecret ? row.ServiceApiKey : null;
        }
        if (!string.IsNullOrWhiteSpace(row.Agents)) item.Agents = Split(row.Agents);
        if (!string.IsNullOrWhiteSpace(row.AllowedTools)) item.AllowedTools = Split(row.AllowedTools);
        if (!string.IsNullOrWhiteSpace(row.ReadOnlyTools)) item.ReadOnlyTools = Split(row.ReadOnlyTools);
        if (!string.IsNullOrWhiteSpace(row.IndicatorOnlyActions)) item.IndicatorOnlyActions = Split(row.IndicatorOnlyActions);
    }

    internal static void Apply(McpServersEntity row, McpServerPolicyItem item, bool keepKey)
    {
        row.Name = item.Name.Trim();
        row.Transport = string.IsNullOrWhiteSpace(item.Transport) ? "Http" : item.Transport.Trim();
        row.Url = item.Endpoint.Trim();
        row.Enabled = item.Enabled;
        row.PerUserIdentity = item.PerUserIdentity;
        row.AllReadOnly = item.AllReadOnly;
        if (!(keepKey && item.UseExistingServiceApiKey && string.IsNullOrWhiteSpace(item.ServiceApiKey)))
            row.ServiceApiKey = string.IsNullOrWhiteSpace(item.ServiceApiKey) ? null : item.ServiceApiKey.Trim();
        row.Agents = Join(item.Agents);
        row.AllowedTools = Join(item.AllowedTools);
        row.ReadOnlyTools = Join(item.ReadOnlyTools);
        row.IndicatorOnlyActions = Join(item.IndicatorOnlyActions);
    }

    private static void Apply(OrganizationMcpServersEntity row, McpServerPolicyItem item)
    {
        row.Name = item.Name.Trim();
        row.Transport = string.IsNullOrWhiteSpace(item.Transport) ? "Http" : item.Transport.Trim();
        row.Url = item.Endpoint.Trim();
        row.Enabled = item.Enabled;
        row.AllReadOnly = item.AllReadOnly;
        row.PerUserIdentity = item.PerUserIdentity;
        if (!(item.UseExistingServiceApiKey && string.IsNullOrWhiteSpace(item.ServiceApiKey)))
            row.ServiceApiKey = string.IsNullOrWhiteSpace(item.ServiceApiKey) ? null : item.ServiceApiKey.Trim();
        row.Agents = Join(item.Agents);
        row.AllowedTools = Join(item.AllowedTools);
        row.ReadOnlyTools = Join(item.ReadOnlyTools);
        row.IndicatorOnlyActions = Join(item.IndicatorOnlyActions);
    }

    /// <summary>A server needs a name and an absolute http(s) address; Agents must fit its 200-character column.</summary>
    internal static void Validate(McpServerPolicyItem server)
    {
        ArgumentNullException.ThrowIfNull(server);
        if (string.IsNullOrWhiteSpace(server.Name))
            throw new ArgumentException("An MCP server needs a name.");
        if (!Uri.TryCreate(server.Endpoint?.Trim(), UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
            throw new ArgumentException($"The MCP server \"{server.Name}\" needs an http or https address.");
        if (Join(server.Agents)?.Length > 200)
            throw new ArgumentException($"The agents of the MCP server \"{server.Name}\" are too long.");
    }

    private static List<string> Split(string value) =>
        (value ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

    private static string Join(IEnumerable<string> values)
    {
        var list = (values ?? []).Where(v => !string.IsNullOrWhiteSpace(v)).Select(v => v.Trim()).Distinct().ToList();
        return list.Count == 0 ? null : string.Join(",", list);
    }
}
