using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// Ticket sentiment comes from the ticket search index (Azure AI Search) that the bot policy names: each indexed ticket
/// carries its sentiment score (-1..1), company and resources. With no index configured there is nothing to report.
/// </summary>
public class SentimentReportService : ISentimentReportService
{
    private const double Threshold = 0.25;
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public SentimentReportService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    private sealed record Doc(string TicketId, DateTimeOffset Date, double Score, string CompanyId, string CompanyName, string[] Resources);

    private async Task<List<Doc>> Search(DateTime from, DateTime to, string company, string resource)
    {
        var bot = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.BOT_POLICY);
        var endpoint = bot[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT];
        var index = bot[UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME];
        if (string.IsNullOrWhiteSpace(endpoint) || string.IsNullOrWhiteSpace(index))
            return [];
        var filter = string.Create(CultureInfo.InvariantCulture, $"dateEntered ge {from.ToUniversalTime():yyyy-MM-ddTHH:mm:ssZ} and dateEntered le {to.ToUniversalTime():yyyy-MM-ddTHH:mm:ssZ}");
        if (!string.IsNullOrWhiteSpace(company))
            filter += $" and companyName eq '{company.Replace("'", "''")}'";
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        http.DefaultRequestHeaders.Add("api-key", bot[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY] ?? string.Empty);
        var docs = new List<Doc>();
        for (var skip = 0; skip < 100_000; skip += 1000)
        {
            var body = JsonSerializer.Serialize(new { search = "*", filter, top = 1000, skip, select = "ticketId,dateEntered,sentimentScore,companyId,companyName,resources" });
            using var response = await http.PostAsync($"{endpoint.TrimEnd('/')}/indexes/{Uri.EscapeDataString(index)}/docs/search?api-version=2024-07-01",
                new StringContent(body, Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            var values = json.RootElement.GetProperty("value").EnumerateArray().ToList();
            foreach (var v in values)
            {
                string Str(string name) => v.TryGetProperty(name, out var p) && p.ValueKind == JsonValueKind.String ? p.GetString() : p.ValueKind == JsonValueKind.Undefined ? null : p.ToString();
                if (!v.TryGetProperty("sentimentScore", out var s) || s.ValueKind != JsonValueKind.Number)
                    continue;
                var resources = (Str("resources") ?? string.Empty).Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(r => r.Trim('"')).ToArray();
                docs.Add(new Doc(Str("ticketId"), DateTimeOffset.TryParse(Str("dateEntered"), out var d) ? d : default, s.GetDouble(), Str("companyId"), Str("companyName"), resources));
            }
            if (values.Count < 1000)
                break;
        }
        return resource == null ? docs : docs.Where(d => d.Resources.Contains(resource, StringComparer.OrdinalIgnoreCase)).ToList();
    }

    private static string Day(Doc d) => d.Date.UtcDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    private static SentimentWidgetData Build(List<Doc> docs)
    {
        double Share(Func<Doc, bool> f) => docs.Count == 0 ? 0 : Math.Round(100.0 * docs.Count(f) / docs.Count, 1);
        var customers = docs.GroupBy(d => (d.CompanyId, d.CompanyName)).Select(g => (Avg: g.Average(d => d.Score), Series: new CustomerSentimentSeries
        {
            CustomerId = g.Key.CompanyId, CustomerName = g.Key.CompanyName,
            DailyScores = g.GroupBy(Day).OrderBy(x => x.Key).ToDictionary(x => x.Key, x => Math.Round(x.Average(d => d.Score), 3)),
        }, Positive: g.Count(d => d.Score > Threshold), Negative: g.Count(d => d.Score < -Threshold))).ToList();
        TopContributorSentiment Contributor((double Avg, CustomerSentimentSeries Series, int Positive, int Negative) c)
            => new() { CustomerId = c.Series.CustomerId, CustomerName = c.Series.CustomerName, PositiveSentimentCount = c.Positive, NegativeSentimentCount = c.Negative };
        return new SentimentWidgetData
        {
            DailyAverageScores = docs.GroupBy(Day).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => Math.Round(g.Average(d => d.Score), 3)),
            PositiveScore = Share(d => d.Score > Threshold),
            NegativeScore = Share(d => d.Score < -Threshold),
            NeutralScore = Share(d => Math.Abs(d.Score) <= Threshold),
            TopCustomers = customers.OrderByDescending(c => c.Avg).Take(5).Select(c => c.Series).ToList(),
            LowestCustomers = customers.OrderBy(c => c.Avg).Take(5).Select(c => c.Series).ToList(),
            NegativePerResource = docs.Where(d => d.Score < -Threshold).SelectMany(d => d.Resources).GroupBy(r => r, StringComparer.OrdinalIgnoreCase)
                .Select(g => new ResourceSentimentSeries { ResourceId = g.Key, ResourceName = g.Key, NegativeSentimentCount = g.Count() }).OrderByDescending(r => r.NegativeSentimentCount).ToList(),
            DailySentimentCounts = docs.GroupBy(Day).OrderBy(g => g.Key).Select(g => new DailySentimentCount
            {
                Date = g.Key, PositiveCount = g.Count(d => d.Score > Threshold), NegativeCount = g.Count(d => d.Score < -Threshold), NeutralCount = g.Count(d => Math.Abs(d.Score) <= Threshold),
            }).ToList(),
            TopPositiveContributors = customers.OrderByDescending(c => c.Positive).Where(c => c.Positive > 0).Take(5).Select(Contributor).ToList(),
            TopNegativeContributors = customers.OrderByDescending(c => c.Negative).Where(c => c.Negative > 0).Take(5).Select(Contributor).ToList(),
        };
    }

    public async Task<SentimentWidgetData> GetSentimentWidgetData(DateTime dateFrom, DateTime dateTo, string company = null)
        => Build(await Search(dateFrom, dateTo, company, null));

    /// <summary>A user's figures are those of the tickets whose resources name the user's ConnectWise member (its user name).</summary>
    public async Task<SentimentWidgetData> GetSentimentWidgetDataByUserId(int userId, DateTime dateFrom, DateTime dateTo)
    {
        _security.CheckUserAccess(_db, userId);
        var name = await _db.Users.Where(u => u.UserID == userId).Select(u => u.Username).FirstOrDefaultAsync();
        return Build(await Search(dateFrom, dateTo, null, name ?? string.Empty));
    }

    /// <summary>The negative tickets as a CSV sheet (no Excel writer in the Enterprise Server).</summary>
    public async Task<byte[]> ExportNegativeSentimentTicketsToExcel(DateTime dateFrom, DateTime dateTo, string company = null)
    {
        var csv = new StringBuilder("TicketId,Date,Score,Company,Resources\n");
        foreach (var d in (await Search(dateFrom, dateTo, company, null)).Where(d => d.Score < -Threshold).OrderBy(d => d.Score))
            csv.AppendLine($"{d.TicketId},{Day(d)},{d.Score.ToString("0.###", CultureInfo.InvariantCulture)},\"{(d.CompanyName ?? string.Empty).Replace("\"", "\"\"")}\",\"{string.Join(" ", d.Resources)}\"");
        return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
    }
}
