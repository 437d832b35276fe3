using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.DnsServers.External;

/// <summary>
/// The Public Suffix List that tells a registrable domain from a suffix, kept whole in the PublicSuffixList table.
/// Until a sync is recorded the table holds the seed: the copy of the list that the machine's "publicsuffix"
/// package installs. A sync fetches the list from its source URL and replaces the snapshot when it reads as a list.
/// Local additions are the domain policy's own suffixes (plain names of two labels or more).
/// </summary>
public class PublicSuffixList : IPublicSuffixList
{
    private const string DefaultSourceUrl = "https://publicsuffix.org/list/public_suffix_list.dat";
    private const string SeedPath = "/usr/share/publicsuffix/public_suffix_list.dat";
    private const int SystemUserId = 1;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public PublicSuffixList(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    #region Parsing

    private static IEnumerable<string> Lines(string? text) =>
        (text ?? "").Split('\n').Select(l => l.Trim().TrimEnd('\r'));

    /// <summary>The ICANN and private rule counts of a list body, and its VERSION and COMMIT comments.</summary>
    private static (int Icann, int Private, string? Version, string? Commit) Read(string content)
    {
        int icann = 0, @private = 0;
        string? section = null, version = null, commit = null;
        foreach (var line in Lines(content))
        {
            if (line.StartsWith("//", StringComparison.Ordinal))
            {
                var comment = line[2..].Trim();
                if (comment.StartsWith("BEGIN ICANN DOMAINS", StringComparison.Ordinal)) section = "icann";
                else if (comment.StartsWith("BEGIN PRIVATE DOMAINS", StringComparison.Ordinal)) section = "private";
                else if (comment.StartsWith("END ", StringComparison.Ordinal)) section = null;
                else if (comment.StartsWith("VERSION:", StringComparison.Ordinal)) version = comment[8..].Trim();
                else if (comment.StartsWith("COMMIT:", StringComparison.Ordinal)) commit = comment[7..].Trim();
                continue;
            }
            if (line.Length == 0)
                continue;
            if (section == "icann") icann++;
            else if (section == "private") @private++;
        }
        return (icann, @private, version, commit);
    }

    private static bool IsList(string content) =>
        content.Contains("BEGIN ICANN DOMAINS", StringComparison.Ordinal) && Read(content).Icann > 0;

    private static readonly IdnMapping Idn = new();

    /// <summary>A local rule is a plain suffix: two labels or more, each a host name label once in its ASCII form.</summary>
    private static bool IsLocalRule(string rule)
    {
        if (rule.StartsWith('!') || rule.Contains('*'))
            return false;
        string ascii;
        try
        {
            ascii = Idn.GetAscii(rule.TrimEnd('.'));
        }
        catch (ArgumentException)
        {
            return false;
        }
        var labels = ascii.Split('.');
        return labels.Length >= 2 && labels.All(l => l.Length is > 0 and <= 63 && !l.StartsWith('-') && !l.EndsWith('-')
            && l.All(c => char.IsAsciiLetterOrDigit(c) || c == '-'));
    }

    private static IEnumerable<string> LocalRules(string? additions) =>
        (additions ?? "").Split(['\n', ',', ';'], StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Where(l => !l.StartsWith("//", StringComparison.Ordinal));

    #endregion

    /// <summary>The snapshot in use, seeded from the machine's copy of the list the first time none is kept.</summary>
    private PublicSuffixListEntity Snapshot()
    {
        var row = _db.PublicSuffixList.OrderByDescending(r => r.Id).FirstOrDefault();
        if (row != null)
            return row;
        var content = File.Exists(SeedPath) ? File.ReadAllText(SeedPath) : "";
        var (icann, @private, version, commit) = Read(content);
        row = new PublicSuffixListEntity
        {
            Content = content,
            ListVersion = version ?? "",
            ListCommit = commit ?? "",
            IcannRuleCount = icann,
            PrivateRuleCount = @private,
            SourceUrl = DefaultSourceUrl,
            IsEmbeddedSeed = true,
            SyncedUtc = DateTime.UtcNow,
            SyncedBy = "",
        };
        if (content.Length > 0)
        {
            _db.PublicSuffixList.Add(row);
            _db.SaveChanges();
        }
        return row;
    }

    private PublicSuffixListInfo Info(PublicSuffixListEntity row)
    {
        var additions = _db.UserSettings.Where(s => s.UserID == SystemUserId && s.SettingsName == UserSettings.DOMAIN_POLICY
            && s.PropertyName == UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_LOCAL_ADDITIONS).Select(s => s.PropertyValue).FirstOrDefault();
        return new PublicSuffixListInfo
        {
            SourceUrl = string.IsNullOrEmpty(row.SourceUrl) ? DefaultSourceUrl : row.SourceUrl,
            Version = row.ListVersion,
            Commit = row.ListCommit,
            IcannRuleCount = row.IcannRuleCount,
            PrivateRuleCount = row.PrivateRuleCount,
            LocalRuleCount = LocalRules(additions).Count(IsLocalRule),
            SyncedUtc = row.IsEmbeddedSeed ? null : row.SyncedUtc,
            SyncedBy = row.SyncedBy,
            IsEmbeddedSeed = row.IsEmbeddedSeed,
            CanSync = _security.IsAdministrator,
        };
    }

    public PublicSuffixListInfo GetPublicSuffixListInfo()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("The public suffix list is shown to signed-in users.");
        return Info(Snapshot());
    }

    /// <summary>The lines of the additions that are not plain suffixes (wildcard and exception rules are the list's own).</summary>
    public List<string> ValidatePublicSuffixLocalAdditions(string additions) => LocalRules(additions).Where(r => !IsLocalRule(r)).ToList();

    /// <summary>Fetches the list from its source; an answer that does not read as the list leaves the snapshot as it was.</summary>
    public async Task<PublicSuffixSyncResult> SyncPublicSuffixList()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator syncs the public suffix list.");
        var row = Snapshot();
        var source = string.IsNullOrEmpty(row.SourceUrl) ? DefaultSourceUrl : row.SourceUrl;
        var result = new PublicSuffixSyncResult { VersionBefore = row.ListVersion };
        string content;
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            content = await http.GetStringAsync(source);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            result.Message = $"The list could not be fetched from {source}: {ex.Message}";
            result.VersionAfter = row.ListVersion;
            result.Info = Info(row);
            return result;
        }
        if (!IsList(content))
        {
            result.Message = $"What {source} answered is not a public suffix list; the list in use is kept.";
            result.VersionAfter = row.ListVersion;
            result.Info = Info(row);
            return result;
        }

        var (icann, @private, version, commit) = Read(content);
        result.Success = true;
        result.Changed = !string.Equals(row.Content, content, StringComparison.Ordinal);
        if (row.Id == 0)
            _db.PublicSuffixList.Add(row);
        row.Content = content;
        row.ListVersion = version ?? "";
        row.ListCommit = commit ?? "";
        row.IcannRuleCount = icann;
        row.PrivateRuleCount = @private;
        row.SourceUrl = source;
        row.IsEmbeddedSeed = false;
        row.SyncedUtc = DateTime.UtcNow;
        row.SyncedBy = _security.UserName;
        _db.SaveChanges();
        result.VersionAfter = version;
        result.Message = result.Changed ? $"The list was updated ({icann} ICANN and {@private} private rules)." : "The list is up to date.";
        result.Info = Info(row);
        return result;
    }
}
