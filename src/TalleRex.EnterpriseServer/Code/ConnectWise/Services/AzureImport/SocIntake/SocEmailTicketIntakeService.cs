using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Services.AzureImport.SocIntake;

/// <summary>
/// Hands a ConnectWise ticket (a reported e-mail, as a rule) to the SOC processor: the ticket as ConnectWise holds it,
/// with its notes, becomes one message on the security queue of the administrator's bot policy (Azure Service Bus),
/// which the SOC processor reads. The message id is answered, so the hand-over can be traced.
/// </summary>
public class SocEmailTicketIntakeService : ISocEmailTicketIntakeService
{
    private const string TaskSource = "BOT";
    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _taskManager;

    public SocEmailTicketIntakeService(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    public async Task<string> SendTicketToSocProcessor(int ticketId)
    {
        if (ticketId <= 0)
            throw new ArgumentException($"{ticketId} is not a ticket number.", nameof(ticketId));
        var policy = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.BOT_POLICY);
        var queue = SecurityQueue.Parse(policy[UserSettings.BOT_POLICY_AZURE_BUS_CONNECTION_STRING], policy[UserSettings.BOT_POLICY_AZURE_BUS_SECURITY_QUEUE]);

        var cw = ConnectWiseApi.Open(_db);
        var ticket = await cw.Get<CwTicket>($"service/tickets/{ticketId}") ?? throw new InvalidOperationException($"Ticket {ticketId} is not found.");
        var notes = await cw.All<CwNote>($"service/tickets/{ticketId}/notes");

        var messageId = Guid.NewGuid().ToString("N");
        await queue.Send(messageId, JsonSerializer.Serialize(new
        {
            ticketId = ticket.Id,
            summary = ticket.Summary,
            initialDescription = ticket.InitialDescription,
            board = ticket.Board?.Name,
            status = ticket.Status?.Name,
            priority = ticket.Priority?.Name,
            companyIdentifier = ticket.Company?.Identifier,
            companyName = ticket.Company?.Name,
            contactName = ticket.Contact?.Name,
            contactEmail = ticket.ContactEmailAddress,
            dateEntered = ticket.DateEntered,
            notes = notes.OrderBy(n => n.DateCreated ?? DateTimeOffset.MinValue).ThenBy(n => n.Id).Select(n => new
            {
                text = n.Text,
                dateCreated = n.DateCreated,
                createdBy = n.CreatedBy,
                isInternal = n.InternalAnalysisFlag == true,
                isDescription = n.DetailDescriptionFlag == true,
            }),
            submittedBy = _security.UserName,
            submittedAtUtc = DateTime.UtcNow,
        }, Json));
        _taskManager.WriteInfo(TaskSource, "SEND_TICKET_TO_SOC", ticketId.ToString(), $"Message={messageId}; Queue={queue.Queue}");
        return messageId;
    }

    /// <summary>The security queue, reached over the Service Bus REST API with a shared access signature.</summary>
    private sealed record SecurityQueue(Uri Namespace, string Queue, string KeyName, string Key)
    {
        public static SecurityQueue Parse(string connectionString, string queue)
        {
            var parts = (connectionString ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            if (!parts.TryGetValue("Endpoint", out var endpoint) || !parts.TryGetValue("SharedAccessKeyName", out var keyName) || !parts.TryGetValue("SharedAccessKey", out var key))
                throw new InvalidOperationException("The bot policy holds no usable Service Bus connection string.");
            if (string.IsNullOrWhiteSpace(queue))
                throw new InvalidOperationException("The bot policy names no security queue for the SOC processor.");
            // An sb:// namespace is reached over HTTPS; a plain http:// endpoint (a local stand-in) is kept as given.
            var builder = new UriBuilder(endpoint);
            if (builder.Scheme != Uri.UriSchemeHttp)
            {
                builder.Scheme = Uri.UriSchemeHttps;
                builder.Port = -1;
            }
            return new SecurityQueue(builder.Uri, queue.Trim(), keyName, key);
        }

        public async Task Send(string messageId, string body)
        {
            var resource = new Uri(Namespace, Queue).ToString();
            var expiry = DateTimeOffset.UtcNow.AddMinutes(10).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            var encoded = Uri.EscapeDataString(resource);
            var signature = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(encoded + "\n" + expiry)));
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var request = new HttpRequestMessage(HttpMethod.Post, resource.TrimEnd('/') + "/messages");
            request.Headers.TryAddWithoutValidation("Authorization", $"SharedAccessSignature sr={encoded}&sig={Uri.EscapeDataString(signature)}&se={expiry}&skn={KeyName}");
            request.Headers.TryAddWithoutValidation("BrokerProperties", JsonSerializer.Serialize(new Dictionary<string, string> { ["MessageId"] = messageId }));
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            using var response = await http.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"The security queue answered {(int)response.StatusCode}: {await response.Content.ReadAsStringAsync()}");
        }
    }
}
