using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.AgentModels;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The tickets' documents in the ticket search index (Azure AI Search) that the administrator's bot policy names, keyed
/// by ticketId, with the fields that the sentiment report reads (dateEntered, companyId, companyName, resources). A
/// document is written from the ticket and its notes as ConnectWise holds them; its vector (contentVector) is the
/// embedding of its text by the default embedding model of the bot's user (the administrator's when the caller is not
/// signed in), and is left out while no embedding model is configured.
/// </summary>
public class TicketVectorizeService : ITicketVectorizeService
{
    private const string ApiVersion = "2024-07-01";
    private const string EmbeddingsApiVersion = "2024-02-01";
    private const string TaskSource = "BOT";

    /// <summary>The text that is embedded is cut here: an embedding model takes a few thousand tokens at most.</summary>
    private const int MaxEmbeddedChars = 24_000;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IAgentModelsController _agentModels;
    private readonly ITaskManager _taskManager;

    public TicketVectorizeService(EnterpriseServerContext db, SecurityContext security, IAgentModelsController agentModels, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _agentModels = agentModels;
        _taskManager = taskManager;
    }

    private sealed record SearchIndex(string Endpoint, string Key, string Name)
    {
        public string Url(string path) => $"{Endpoint.TrimEnd('/')}/indexes/{Uri.EscapeDataString(Name)}/docs{path}{(path.Contains('?') ? "&" : "?")}api-version={ApiVersion}";
    }

    private SearchIndex Index()
    {
        var bot = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.BOT_POLICY);
        var index = new SearchIndex(bot[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT], bot[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY], bot[UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME]);
        if (string.IsNullOrWhiteSpace(index.Endpoint) || string.IsNullOrWhiteSpace(index.Name))
            throw new InvalidOperationException("The bot policy names no ticket search index.");
        return index;
    }

    private static HttpClient Http(string key)
    {
        var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        http.DefaultRequestHeaders.Add("api-key", key ?? string.Empty);
        return http;
    }

    private static string Key(string ticketId)
    {
        var id = (ticketId ?? string.Empty).Trim();
        if (!int.TryParse(id, out var number) || number <= 0)
            throw new ArgumentException($"\"{ticketId}\" is not a ticket number.", nameof(ticketId));
        return number.ToString();
    }

    /// <summary>Writes the documents' fields; the index answers each document's own status, and a refused one is an error.</summary>
    private static async Task Write(SearchIndex index, string action, Dictionary<string, object> document)
    {
        document["@search.action"] = action;
        using var http = Http(index.Key);
        using var response = await http.PostAsync(index.Url("/index"),
            new StringContent(JsonSerializer.Serialize(new { value = new[] { document } }), Encoding.UTF8, "application/json"));
        var text = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode && (int)response.StatusCode != 207)
            throw new InvalidOperationException($"The ticket index answered {(int)response.StatusCode}: {text}");
        if (string.IsNullOrWhiteSpace(text))
            return;
        using var json = JsonDocument.Parse(text);
        if (json.RootElement.TryGetProperty("value", out var results))
            foreach (var result in results.EnumerateArray().Where(r => r.TryGetProperty("status", out var s) && s.ValueKind == JsonValueKind.False))
                throw new InvalidOperationException($"The ticket index refused ticket {document["ticketId"]}: "
                    + (result.TryGetProperty("errorMessage", out var m) ? m.GetString() : "no reason given"));
    }

    /// <summary>The ticket's document as the index holds it; null when it holds none.</summary>
    private static async Task<JsonElement?> Read(SearchIndex index, string key)
    {
        using var http = Http(index.Key);
        using var response = await http.GetAsync(index.Url("/" + Uri.EscapeDataString(key)));
        if (response.StatusCode == global::System.Net.HttpStatusCode.NotFound)
            return null;
        var text = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"The ticket index answered {(int)response.StatusCode}: {text}");
        using var json = JsonDocument.Parse(text);
        return json.RootElement.Clone();
    }

    /// <summary>The endpoint of the default embedding model; null while none is configured.</summary>
    private async Task<(string Url, string Key)?> EmbeddingEndpoint()
    {
        var userId = _security.EffectiveUserId > 0 ? _security.EffectiveUserId : MigrationManager.AdministratorUserId;
        var models = await _agentModels.GetAgentModelsWithSecrets(userId, AgentModelType.Embedding) ?? [];
        var endpoint = models.OrderByDescending(m => m.IsDefaultEmbedding).ThenByDescending(m => m.IsDefault)
            .SelectMany(m => m.AgentModelEndpoints ?? []).FirstOrDefault(e => !string.IsNullOrWhiteSpace(e.ApiUrl));
        if (endpoint == null)
            return null;
        var url = endpoint.ApiUrl!.Trim();
        if (!url.Contains("/embeddings", StringComparison.OrdinalIgnoreCase))
            url = $"{url.TrimEnd('/')}/openai/deployments/{Uri.EscapeDataString(endpoint.DeployemntName ?? string.Empty)}/embeddings?api-version={EmbeddingsApiVersion}";
        return (url, endpoint.ApiKey);
    }

    private static async Task<float[]> Embed((string Url, string Key) model, string text)
    {
        using var http = Http(model.Key);
        var input = text.Length > MaxEmbeddedChars ? text[..MaxEmbeddedChars] : text;
        using var response = await http.PostAsync(model.Url, new StringContent(JsonSerializer.Serialize(new { input }), Encoding.UTF8, "application/json"));
        var body = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"The embedding model answered {(int)response.StatusCode}: {body}");
        using var json = JsonDocument.Parse(body);
        return json.RootElement.GetProperty("data")[0].GetProperty("embedding").EnumerateArray().Select(v => v.GetSingle()).ToArray();
    }

    private static string Content(string summary, string description, string notes) =>
        string.Join("\n\n", new[] { summary, description, notes }.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()));

    /// <summary>The ticket's document, read again from ConnectWise and written whole (its vector too, where a model is configured).</summary>
    public async Task RefreshTicketInIndex(int ticketId)
    {
        var index = Index();
        var cw = ConnectWiseApi.Open(_db);
        var ticket = await cw.Get<CwTicket>($"service/tickets/{ticketId}") ?? throw new InvalidOperationException($"Ticket {ticketId} is not found.");
        var notes = (await cw.All<CwNote>($"service/tickets/{ticketId}/notes")).Where(n => !string.IsNullOrWhiteSpace(n.Text))
            .OrderBy(n => n.DateCreated ?? DateTimeOffset.MinValue).ThenBy(n => n.Id).Select(n => n.Text.Trim()).ToList();
        var document = new Dictionary<string, object>
        {
            ["ticketId"] = ticket.Id.ToString(),
            ["summary"] = ticket.Summary,
            ["initialDescription"] = ticket.InitialDescription,
            ["notes"] = string.Join("\n\n", notes),
            ["board"] = ticket.Board?.Name,
            ["status"] = ticket.Status?.Name,
            ["type"] = ticket.Type?.Name,
            ["subType"] = ticket.SubType?.Name,
            ["item"] = ticket.Item?.Name,
            ["priority"] = ticket.Priority?.Name,
            ["companyId"] = ticket.Company?.Identifier,
            ["companyName"] = ticket.Company?.Name,
            ["contactName"] = ticket.Contact?.Name,
            ["contactEmail"] = ticket.ContactEmailAddress,
            ["resources"] = ticket.ResourceList,
            ["closed"] = ticket.ClosedFlag == true,
            ["dateEntered"] = ticket.DateEntered,
            ["lastUpdated"] = ticket.LastUpdated,
        };
        if (await EmbeddingEndpoint() is { } model)
            document["contentVector"] = await Embed(model, Content(ticket.Summary, ticket.InitialDescription, string.Join("\n\n", notes)));
        await Write(index, "mergeOrUpload", document);
        _taskManager.WriteInfo(TaskSource, "REFRESH_TICKET_INDEX", ticketId.ToString(), document.ContainsKey("contentVector") ? "Vectorized" : "No embedding model");
    }

    /// <summary>
    /// The vector of the ticket's document made again from the text that the index holds; a ticket that the index does
    /// not hold yet is written from ConnectWise first. Refused while no embedding model is configured.
    /// </summary>
    public async Task ReVectorizeTicket(string ticketId)
    {
        var key = Key(ticketId);
        var index = Index();
        var model = await EmbeddingEndpoint() ?? throw new InvalidOperationException("No embedding model is configured.");
        if (await Read(index, key) is not { } document)
        {
            await RefreshTicketInIndex(int.Parse(key));
            return;
        }
        string Text(string name) => document.TryGetProperty(name, out var p) && p.ValueKind == JsonValueKind.String ? p.GetString() : null;
        var vector = await Embed(model, Content(Text("summary"), Text("initialDescription"), Text("notes")));
        await Write(index, "merge", new Dictionary<string, object> { ["ticketId"] = key, ["contentVector"] = vector });
        _taskManager.WriteInfo(TaskSource, "REVECTORIZE_TICKET", key, $"Dimensions={vector.Length}");
    }

    /// <summary>The plan template that the bot's planner chose for the ticket, on its document (which must be indexed already).</summary>
    public async Task UpdateTicketTemplateNameInIndex(string ticketId, string planTemplateName)
    {
        var key = Key(ticketId);
        var name = (planTemplateName ?? string.Empty).Trim();
        await Write(Index(), "merge", new Dictionary<string, object> { ["ticketId"] = key, ["planTemplateName"] = name.Length == 0 ? null : name });
        _taskManager.WriteInfo(TaskSource, "UPDATE_TICKET_TEMPLATE", key, name);
    }
}
