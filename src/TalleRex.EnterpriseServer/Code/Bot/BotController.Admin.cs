using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// The bot's conversation history, which the bot keeps behind its history API (the address and key of the bot policy
/// that binds the organization's owner), its Teams messages, which go to the bot through the Service Bus queue of the
/// bot policy, and the users' sign-in logs that are put on tickets.
/// </summary>
public partial class BotController
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    /// <summary>The upload tasks of this process: null while running, else the error (empty when done).</summary>
    private static readonly ConcurrentDictionary<string, string> Uploads = new();

    // History

    /// <summary>The history API of the bot policy that binds the organization's owner, with the organization's tenant.</summary>
    private (string Endpoint, string Key, string TenantId) HistoryApi(int itemId)
    {
        OrgItem(itemId);
        var policy = BotPolicy(OrgOwner(itemId));
        return (policy[UserSettings.BOT_POLICY_GET_HISTORY_API_ENDPOINT], policy[UserSettings.BOT_POLICY_GET_HISTORY_API_KEY],
            O365Settings(itemId)?.TenantId?.ToString());
    }

    private static async Task<T> HistoryGet<T>(string endpoint, string key, string pathAndQuery)
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        using var request = new HttpRequestMessage(HttpMethod.Get, endpoint.TrimEnd('/') + pathAndQuery);
        if (!string.IsNullOrWhiteSpace(key))
            request.Headers.Add("x-api-key", key);
        using var response = await http.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"The bot's history API answered {(int)response.StatusCode}: {text}");
        return string.IsNullOrWhiteSpace(text) ? default : JsonSerializer.Deserialize<T>(text, Json);
    }

    /// <summary>
    /// The user's exchanges that the filter keeps, newest first. The API is asked with the filter and the result is
    /// filtered again here, so an API that ignores a filter still gives the page asked for. No history API, no history.
    /// </summary>
    private async Task<List<BotConversationHistoryItem>> History(int itemId, string aadObjectId, DateTime? startDate, DateTime? endDate, string searchQuery)
    {
        var (endpoint, key, tenantId) = HistoryApi(itemId);
        if (string.IsNullOrWhiteSpace(endpoint) || string.IsNullOrWhiteSpace(aadObjectId))
            return [];
        var query = new List<string> { "aadObjectId=" + Uri.EscapeDataString(aadObjectId) };
        if (tenantId != null) query.Add("tenantId=" + Uri.EscapeDataString(tenantId));
        if (startDate != null) query.Add("startDate=" + Uri.EscapeDataString(startDate.Value.ToString("o", CultureInfo.InvariantCulture)));
        if (endDate != null) query.Add("endDate=" + Uri.EscapeDataString(endDate.Value.ToString("o", CultureInfo.InvariantCulture)));
        if (!string.IsNullOrWhiteSpace(searchQuery)) query.Add("search=" + Uri.EscapeDataString(searchQuery.Trim()));
        var items = await HistoryGet<List<BotConversationHistoryItem>>(endpoint, key, "?" + string.Join("&", query)) ?? [];
        var search = searchQuery?.Trim();
        return items.Where(i => i.AadObjectId == null || i.AadObjectId == aadObjectId)
            .Where(i => (startDate == null || i.DateTime >= startDate) && (endDate == null || i.DateTime <= endDate))
            .Where(i => string.IsNullOrEmpty(search) || (i.UserMessage ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)
                || (i.BotMessage ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(i => i.DateTime).ToList();
    }

    /// <summary>The page number counts from zero, as the portal's tables send it.</summary>
    public async Task<ConversationHistoryResultPaged> GetBotHistoryPaged(int itemId, string aadObjectId, int pageNumber, int pageSize, DateTime? startDate, DateTime? endDate, string searchQuery)
    {
        var items = await History(itemId, aadObjectId, startDate, endDate, searchQuery);
        var size = pageSize > 0 ? pageSize : 20;
        return new ConversationHistoryResultPaged
        {
            Items = items.Skip(Math.Max(0, pageNumber) * size).Take(size).ToArray(),
            TotalCount = items.Count,
        };
    }

    public async Task<byte[]> GetBotHistoryExcelData(int itemId, string aadObjectId, DateTime? startDate, DateTime? endDate, string searchQuery)
    {
        var items = await History(itemId, aadObjectId, startDate, endDate, searchQuery);
        return AuditLogController.Xlsx("History", ["Date", "User message", "Bot message", "Used prompts", "Prompt tokens", "Completion tokens", "Exceptions"],
            items.Select(i => new object[] { i.DateTime, i.UserMessage, i.BotMessage, i.UsedPrompts, i.TotalPromptTokens, i.TotalCompletionTokens, string.Join("\n", i.Exceptions ?? []) }));
    }

    public async Task<ConversationHistoryItemDetails> GetBotHistoryDetails(int itemId, int logId)
    {
        var (endpoint, key, tenantId) = HistoryApi(itemId);
        if (string.IsNullOrWhiteSpace(endpoint))
            throw new InvalidOperationException("The bot policy names no history API.");
        return await HistoryGet<ConversationHistoryItemDetails>(endpoint, key, $"/{logId}" + (tenantId == null ? "" : "?tenantId=" + Uri.EscapeDataString(tenantId)));
    }

    // Messages

    public Task SendTeamsMessage(int userId, string tenantId, string aadUserId, string message, bool saveToHistory, bool allowEmojiReaction,
        TelriVanMessageType messageType, Dictionary<string, string> metadata) =>
        SendTeamsMessagesBatchAsync(userId, tenantId, [aadUserId], message, saveToHistory, allowEmojiReaction, messageType, metadata);

    /// <summary>One queue message for each recipient, on the primary queue of the bot policy that binds the user.</summary>
    public async Task SendTeamsMessagesBatchAsync(int userId, string tenantId, List<string> aadUsersIds, string message, bool saveToHistory,
        bool allowEmojiReaction, TelriVanMessageType messageType, Dictionary<string, string> metadata)
    {
        Security.CheckUserAccess(Db, userId);
        if (string.IsNullOrWhiteSpace(message))
            throw new ArgumentException("A message needs text.");
        if (!Guid.TryParse(tenantId, out _))
            throw new ArgumentException($"\"{tenantId}\" is not a tenant id.");
        var policy = BotPolicy(userId);
        if (!policy.GetBool(UserSettings.BOT_POLICY_ENABLED))
            throw new InvalidOperationException("The bot is not enabled.");
        var queue = policy[UserSettings.BOT_POLICY_AZURE_BUS_PRIMARY_QUEUE];
        var bus = ServiceBus.Parse(policy[UserSettings.BOT_POLICY_AZURE_BUS_CONNECTION_STRING], queue);
        var recipients = (aadUsersIds ?? []).Where(u => !string.IsNullOrWhiteSpace(u)).Select(u => u.Trim()).Distinct().ToList();
        foreach (var recipient in recipients)
            await bus.Send(JsonSerializer.Serialize(new
            {
                tenantId,
                aadUserId = recipient,
                message,
                saveToHistory,
                allowEmojiReaction,
                messageType = messageType.ToString(),
                metadata = metadata ?? new Dictionary<string, string>(),
            }, Json));
        _taskManager.WriteInfo(TaskSource, "SEND_TEAMS_MESSAGE", tenantId, $"Recipients={recipients.Count}; Type={messageType}");
    }

    /// <summary>An Azure Service Bus queue reached over its REST API with a shared access signature.</summary>
    private sealed record ServiceBus(Uri Namespace, string Queue, string KeyName, string Key)
    {
        public static ServiceBus Parse(string connectionString, string queue)
        {
            var parts = (connectionString ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            if (!parts.TryGetValue("Endpoint", out var endpoint) || !parts.TryGetValue("SharedAccessKeyName", out var keyName) || !parts.TryGetValue("SharedAccessKey", out var key))
                throw new InvalidOperationException("The bot policy holds no usable Service Bus connection string.");
            queue = string.IsNullOrWhiteSpace(queue) ? parts.GetValueOrDefault("EntityPath") : queue.Trim();
            if (string.IsNullOrWhiteSpace(queue))
                throw new InvalidOperationException("The bot policy names no Service Bus queue.");
            var uri = new UriBuilder(endpoint) { Scheme = Uri.UriSchemeHttps, Port = -1 }.Uri;
            return new ServiceBus(uri, queue, keyName, key);
        }

        public async Task Send(string body)
        {
            var resource = new Uri(Namespace, Queue).ToString();
            var expiry = DateTimeOffset.UtcNow.AddMinutes(10).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            var encoded = Uri.EscapeDataString(resource);
            var signature = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(encoded + "\n" + expiry)));
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var request = new HttpRequestMessage(HttpMethod.Post, resource.TrimEnd('/') + "/messages");
            request.Headers.TryAddWithoutValidation("Authorization", $"SharedAccessSignature sr={encoded}&sig={Uri.EscapeDataString(signature)}&se={expiry}&skn={KeyName}");
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            using var response = await http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"The Service Bus queue answered {(int)response.StatusCode}: {await response.Content.ReadAsStringAsync()}");
        }
    }

    // Logs on tickets

    /// <summary>
    /// The user's risky sign-ins and risk detections of the last 30 days are put on the ticket as a CSV document, in
    /// the background under the caller's identity; the id returned is asked with <see cref="GetUploadedUserLogs"/>.
    /// </summary>
    public string UploadUserLogsInBackground(int ticketId, string email)
    {
        var account = AccountByEmail(email) ?? throw new InvalidOperationException($"No user of {email} is found.");
        _ = Cw; // refused here, not in the background, while the ConnectWise integration is off
        var taskId = Guid.NewGuid().ToString("N");
        Uploads[taskId] = null;
        var (userId, effective, role, isPeer, name) = (Security.UserId, Security.EffectiveUserId, Security.Role, Security.IsPeer, Security.UserName);
        var scopes = _services.GetRequiredService<IServiceScopeFactory>();
        var (itemId, accountId, upn, objectId) = (account.ItemID, account.AccountID, account.UserPrincipalName, account.AzureObjectId);
        _ = Task.Run(async () =>
        {
            try
            {
                using var scope = scopes.CreateScope();
                scope.ServiceProvider.GetRequiredService<SecurityContext>().SetUser(userId, effective, role, isPeer, name);
                var mso = scope.ServiceProvider.GetRequiredService<IMicrosoftOnlineServicesController>();
                var signIns = (mso.GetRiskySignIns(itemId, 30, null) ?? []).Where(s => s.UserId == objectId || string.Equals(s.UserPrincipalName, upn, StringComparison.OrdinalIgnoreCase)).ToList();
                var detections = mso.GetRiskDetectionsForUser(itemId, accountId) ?? [];
                var csv = new StringBuilder("Kind,Id,Date,User\n");
                foreach (var s in signIns)
                    csv.AppendLine(string.Join(",", "Risky sign-in", Csv(s.RequestId), s.CreatedDateTime.ToString("o", CultureInfo.InvariantCulture), Csv(s.UserPrincipalName)));
                foreach (var d in detections)
                    csv.AppendLine(string.Join(",", "Risk detection", Csv(d.Id), "", Csv(upn)));
                var cw = ConnectWiseApi.Open(scope.ServiceProvider.GetRequiredService<Data.Entity.EnterpriseServerContext>());
                await cw.Upload<CwRef>("system/documents", new Dictionary<string, string> { ["recordType"] = "Ticket", ["recordId"] = ticketId.ToString(), ["title"] = $"Sign-in logs of {upn}" },
                    Encoding.UTF8.GetBytes(csv.ToString()), $"signin-logs-{accountId}.csv", "text/csv");
                Uploads[taskId] = string.Empty;
            }
            catch (Exception e)
            {
                Uploads[taskId] = e.Message;
            }
        });
        _taskManager.WriteInfo(TaskSource, "UPLOAD_USER_LOGS", upn, $"Ticket={ticketId}; Task={taskId}");
        return taskId;
    }

    private static string Csv(string v) => v == null ? string.Empty : v.IndexOfAny([',', '"', '\n', '\r']) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;

    /// <summary>Null while the upload runs (or the id is not known here); the upload's error is thrown.</summary>
    public UserLogs GetUploadedUserLogs(string taskId)
    {
        if (taskId == null || !Uploads.TryGetValue(taskId, out var state) || state == null)
            return null;
        if (state.Length > 0)
            throw new InvalidOperationException($"The logs could not be put on the ticket: {state}");
        return new UserLogs();
    }

    /// <summary>The hunting data model carries no rows yet, so there is nothing to put on the ticket; refused once the ticket is found.</summary>
    public async Task UploadThreadHuntingQueryData(int ticketId, ThreadHuntingQueryExcelData data)
    {
        await Ticket(ticketId);
        throw new NotSupportedException("The threat hunting data carries no rows to put on the ticket.");
    }

    /// <summary>No note of the schema carries an AI flag, so none can be listed; refused once the customer is checked.</summary>
    public List<AIFlaggedNote> GetAIFlaggedNotesByCustomerId(int customerId)
    {
        Security.CheckUserAccess(Db, customerId);
        throw new NotSupportedException("No note holds an AI flag.");
    }
}
