using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Documents;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Code.SkillsetDefinitions;

public partial class SkillsetDefinitionsController
{
    #region Update requests

    /// <summary>A peer of the account asks for the skill levels and certifications in the request; it waits for a decision.</summary>
    public Task<int> SubmitSkillsetUpdateRequest(int userId, SkillsetUpdateRequest request)
    {
        _security.CheckUserAccess(_db, userId);
        return Task.FromResult(AddRequest(userId, request));
    }

    public Task<List<SkillsetUpdateRequest>> GetSkillsetUpdateRequests(int userId, string? status = null)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = _db.SkillsetUpdateRequests.Where(r => r.UserId == userId && (status == null || status == "" || r.Status == status))
            .OrderByDescending(r => r.CreatedDateUtc).ToList();
        return Task.FromResult(rows.Select(ToRequest).ToList());
    }

    public Task<SkillsetUpdateRequest> GetSkillsetUpdateRequest(int userId, int requestId) =>
        Task.FromResult(ToRequest(RequestRow(userId, requestId)));

    /// <summary>The asked levels and certifications become the peer's; only a pending request is decided.</summary>
    public Task ApproveSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
    {
        var row = Decide(userId, requestId, StatusApproved, comment, decidedByPeerId);
        NotifyDecided(row);
        var identifier = PeerIdentifier(userId, row.PeerId);
        var definitions = _db.SkillsetDefinitions.Where(d => d.UserID == userId).Select(d => d.SkillsetDefinitionId).ToHashSet();
        foreach (var skill in ReadSkills(row.SkillsJson).Where(s => definitions.Contains(s.SkillsetDefinitionId)))
            SetLevel(userId, identifier, skill.SkillsetDefinitionId, skill.SkillLevel);
        _db.SaveChanges();
        var certifications = _db.SkillCertifications.Where(c => c.UserID == userId).Select(c => c.CertificationId).ToHashSet();
        foreach (var id in ReadIds(row.CertificationsJson).Where(certifications.Contains))
            Grant(userId, identifier, id);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task RejectSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
    {
        var row = Decide(userId, requestId, StatusRejected, comment, decidedByPeerId);
        _db.SaveChanges();
        NotifyDecided(row);
        return Task.CompletedTask;
    }

    public async Task<TeamChannelDocumentExt[]> GetSkillsetUpdateRequestProofDocuments(int userId, int requestId)
    {
        RequestRow(userId, requestId);
        if (_services.GetService<IDocumentsController>() is not { } documents)
            return Array.Empty<TeamChannelDocumentExt>();
        var root = await documents.GetFolder(userId, null, ProofFolder);
        var folder = root == null ? null : await documents.GetFolder(userId, root.DriveItemId, RequestFolder(requestId));
        return folder == null ? Array.Empty<TeamChannelDocumentExt>() : await documents.GetTeamsChannelDocuments(userId, folder.DriveItemId!);
    }

    private int AddRequest(int userId, SkillsetUpdateRequest request)
    {
        var peer = _db.Users.FirstOrDefault(u => u.UserID == request.PeerId && u.OwnerID == userId && u.IsPeer)
            ?? throw new ArgumentException($"Peer {request.PeerId} was not found.");
        var skills = request.Skills ?? new List<SkillsetUpdateRequestSkill>();
        var certifications = request.CertificationIds ?? new List<int>();
        if (skills.Count == 0 && certifications.Count == 0)
            throw new ArgumentException("The request asks for no change.");
        var now = DateTime.UtcNow;
        var row = new SkillsetUpdateRequestEntity
        {
            UserId = userId,
            PeerId = peer.UserID,
            SkillsJson = JsonSerializer.Serialize(skills),
            CertificationsJson = JsonSerializer.Serialize(certifications),
            Status = StatusPending,
            CreatedDateUtc = now,
            UpdatedDateUtc = now,
        };
        _db.SkillsetUpdateRequests.Add(row);
        _db.SaveChanges();
        Notify(row, "SkillsetUpdateRequestNotificationForAuthorizersLetter", Authorizers(userId), $"Skillset update request of {CheckIn.CheckInData.FullName(peer)}");
        return row.Id;
    }

    /// <summary>The policy's authorizer peers' addresses, ';' apart.</summary>
    private string Authorizers(int userId) =>
        CheckIn.CheckInData.Emails(_db, _users.GetUserSettings(userId, UserSettings.SKILLSET_UPDATE_POLICY)?[UserSettings.SKILLSET_UPDATE_AUTHORIZER_PEER]);

    private void NotifyDecided(SkillsetUpdateRequestEntity row)
    {
        var peer = _db.Users.Where(u => u.UserID == row.PeerId).Select(u => u.Email).FirstOrDefault();
        var word = row.Status.ToLowerInvariant();
        Notify(row, "SkillsetUpdateRequestDecisionForPeerLetter", peer, $"Your skillset update request was {word}");
        Notify(row, "SkillsetUpdateRequestApprovalStatusForAuthorizersLetter", Authorizers(row.UserId), $"A skillset update request was {word}");
    }

    /// <summary>
    /// The request's letter from the account's mail template of the name ([PeerName], [Status], [Comment], [DecidedBy],
    /// [RequestId]), else the subject and the request as text; no address, no letter.
    /// </summary>
    private void Notify(SkillsetUpdateRequestEntity row, string template, string? to, string subject)
    {
        if (string.IsNullOrWhiteSpace(to))
            return;
        var people = _db.Users.Where(u => u.UserID == row.PeerId || u.UserID == row.DecidedByPeerId).ToList();
        string Name(int? id) => people.FirstOrDefault(u => u.UserID == id) is { } u ? CheckIn.CheckInData.FullName(u) : "";
        var values = new Dictionary<string, string?>
        {
            ["PeerName"] = WebUtility.HtmlEncode(Name(row.PeerId)), ["Status"] = row.Status, ["Comment"] = WebUtility.HtmlEncode(row.DecisionComment ?? ""),
            ["DecidedBy"] = WebUtility.HtmlEncode(Name(row.DecidedByPeerId)), ["RequestId"] = row.Id.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
        };
        MailTemplateLetters.Send(_db, _services.GetRequiredService<ISystemController>(), row.UserId, template, to, values, subject,
            $"{subject}: request {row.Id} of {Name(row.PeerId)} is {row.Status.ToLowerInvariant()}." + (string.IsNullOrEmpty(row.DecisionComment) ? "" : $"\r\nComment: {row.DecisionComment}"), false);
    }

    private SkillsetUpdateRequestEntity Decide(int userId, int requestId, string status, string? comment, int decidedByPeerId)
    {
        var row = RequestRow(userId, requestId);
        if (row.Status != StatusPending)
            throw new InvalidOperationException($"The request was already {row.Status.ToLowerInvariant()}.");
        var now = DateTime.UtcNow;
        row.Status = status;
        row.DecisionComment = comment?.Trim() ?? "";
        row.DecidedByPeerId = decidedByPeerId;
        row.DecisionDateUtc = now;
        row.UpdatedDateUtc = now;
        return row;
    }

    private SkillsetUpdateRequestEntity RequestRow(int userId, int requestId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SkillsetUpdateRequests.FirstOrDefault(r => r.Id == requestId && r.UserId == userId)
            ?? throw new ArgumentException($"Request {requestId} was not found.");
    }

    private string PeerIdentifier(int userId, int peerId) =>
        _db.Users.Where(u => u.UserID == peerId && u.OwnerID == userId).Select(u => u.Username).FirstOrDefault()
            ?? throw new ArgumentException($"Peer {peerId} was not found.");

    private SkillsetUpdateRequest ToRequest(SkillsetUpdateRequestEntity r)
    {
        var people = _db.Users.Where(u => u.UserID == r.PeerId || u.UserID == r.DecidedByPeerId)
            .Select(u => new { u.UserID, u.FirstName, u.LastName, u.Username, u.Email }).ToList();
        string Name(int? id) => people.Where(p => p.UserID == id)
            .Select(p => $"{p.FirstName} {p.LastName}".Trim() is { Length: > 0 } n ? n : p.Username ?? "").FirstOrDefault() ?? "";
        var definitions = _db.SkillsetDefinitions.Where(d => d.UserID == r.UserId).ToDictionary(d => d.SkillsetDefinitionId, d => d.Name);
        var skills = ReadSkills(r.SkillsJson);
        foreach (var s in skills)
            if (definitions.TryGetValue(s.SkillsetDefinitionId, out var name))
                s.SkillsetName = name;
        return new SkillsetUpdateRequest
        {
            Id = r.Id,
            PeerId = r.PeerId,
            PeerName = Name(r.PeerId),
            PeerEmail = people.Where(p => p.UserID == r.PeerId).Select(p => p.Email).FirstOrDefault() ?? "",
            Status = r.Status,
            DecisionComment = r.DecisionComment,
            DecidedByPeerId = r.DecidedByPeerId,
            DecidedByName = r.DecidedByPeerId == null ? null : Name(r.DecidedByPeerId),
            DecisionDateUtc = r.DecisionDateUtc,
            CreatedDateUtc = r.CreatedDateUtc,
            DateCreatedUtc = r.CreatedDateUtc,
            DateModifiedUtc = r.UpdatedDateUtc,
            Skills = skills,
            CertificationIds = ReadIds(r.CertificationsJson),
        };
    }

    private static List<SkillsetUpdateRequestSkill> ReadSkills(string? json) =>
        string.IsNullOrWhiteSpace(json) ? new() : JsonSerializer.Deserialize<List<SkillsetUpdateRequestSkill>>(json) ?? new();

    private static List<int> ReadIds(string? json) =>
        string.IsNullOrWhiteSpace(json) ? new() : JsonSerializer.Deserialize<List<int>>(json) ?? new();

    private static string RequestFolder(int requestId) => $"Request {requestId}";

    #endregion

    #region Self-assessment

    /// <summary>Whether the signed-in peer's settings include it in the self-assessment.</summary>
    public bool IsIncludedInSelfAssessment()
    {
        if (!_security.IsAuthenticated || !_security.IsPeer)
            return false;
        var settings = _users.GetUserSettings(_security.UserId, UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
        return settings?.SettingsArray != null && settings.GetBool(UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
    }

    /// <summary>What the signed-in peer assesses: the account's skillsets and certifications, and its own current ones.</summary>
    public Task<SkillsetSelfAssessment> GetSelfAssessment(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var identifier = PeerIdentifier(userId, SignedInPeer());
        var skills = Skills(userId, identifier, Peers(userId));
        return Task.FromResult(new SkillsetSelfAssessment
        {
            SkillsetDefinitions = GetSkillsetDefinitions(userId).ToArray(),
            Certifications = GetCertifications(userId).ToArray(),
            CurrentSkills = skills.Skills,
            CurrentCertificationIds = _db.UserSkillCertificationAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier)
                .Select(a => a.CertificationId).ToList(),
            ProofUploadAvailable = _services.GetService<IDocumentsController>() != null,
            IsConnectWiseMember = skills.Skills.Any(s => s.Source == SkillSourceType.ConnectWise),
            Version = skills.Version,
        });
    }

    /// <summary>The signed-in peer's own request, for a peer the settings include in the self-assessment.</summary>
    public Task<int> SubmitSelfAssessment(int userId, SkillsetUpdateRequest request)
    {
        _security.CheckUserAccess(_db, userId);
        if (!IsIncludedInSelfAssessment())
            throw new UnauthorizedAccessException("The signed-in peer is not included in the skillset self-assessment.");
        request.PeerId = SignedInPeer();
        return Task.FromResult(AddRequest(userId, request));
    }

    /// <summary>The file goes to the account's team channel documents, in a folder of the request.</summary>
    public async Task<TeamChannelDocumentExt> UploadSelfAssessmentProof(int userId, int requestId, string fileName, byte[] buffer)
    {
        var row = RequestRow(userId, requestId);
        if (_security.IsPeer && row.PeerId != _security.UserId)
            throw new UnauthorizedAccessException("A peer uploads proof only for its own request.");
        if (string.IsNullOrWhiteSpace(fileName) || buffer == null || buffer.Length == 0)
            throw new ArgumentException("The proof file is empty.");
        var documents = _services.GetService<IDocumentsController>()
            ?? throw new InvalidOperationException("The account has no team channel documents to keep proof files in.");
        var root = await documents.GetFolder(userId, null, ProofFolder) ?? await documents.CreateFolder(userId, null, ProofFolder);
        var folder = await documents.GetFolder(userId, root.DriveItemId, RequestFolder(requestId))
            ?? await documents.CreateFolder(userId, root.DriveItemId, RequestFolder(requestId));
        return await documents.UploadTeamsChannelDocument(userId, folder.DriveItemId, Path.GetFileName(fileName), buffer, DriveItemConflictBehavior.Rename);
    }

    /// <summary>
    /// Each peer of the account: whether the settings include it, when it last assessed itself, and how far past the
    /// policy's reassessment window that is (a peer included but never assessed is overdue with no day count).
    /// </summary>
    public Task<List<PeerSelfAssessmentStatus>> GetPeerSelfAssessmentStatuses(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var policy = _users.GetUserSettings(userId, UserSettings.SKILLSET_UPDATE_POLICY);
        int? window = int.TryParse(policy?[UserSettings.SKILLSET_UPDATE_REASSESSMENT_WINDOW_DAYS], out var days) && days > 0 ? days : null;
        var result = new List<PeerSelfAssessmentStatus>();
        foreach (var peer in Peers(userId))
        {
            var settings = _users.GetUserSettings(peer.UserID, UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
            var included = settings?.SettingsArray != null && settings.GetBool(UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
            var requests = _db.SkillsetUpdateRequests.Where(r => r.UserId == userId && r.PeerId == peer.UserID);
            DateTime? last = requests.Max(r => (DateTime?)r.CreatedDateUtc);
            DateTime? first = requests.Min(r => (DateTime?)r.CreatedDateUtc);
            int? overdue = window != null && last != null ? (int)Math.Floor((DateTime.UtcNow - last.Value).TotalDays) - window : null;
            result.Add(new PeerSelfAssessmentStatus
            {
                PeerId = peer.UserID,
                IsTracked = included,
                IsIncluded = included,
                LastSelfAssessmentDateUtc = last,
                TrackingStartedDateUtc = first,
                IsOverdue = included && window != null && (last == null || overdue > 0),
                DaysOverdue = overdue > 0 ? overdue : null,
            });
        }
        return Task.FromResult(result);
    }

    private int SignedInPeer() =>
        _security.IsAuthenticated && _security.IsPeer ? _security.UserId
            : throw new UnauthorizedAccessException("Only a peer assesses its own skills.");

    #endregion

    #region Skills matrix

    /// <summary>A workbook of one sheet: a row per person, a column per skillset with the level held, then the certifications.</summary>
    public Task<byte[]> ExportSkillsMatrix(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var definitions = GetSkillsetDefinitions(userId);
        var people = GetUserSkills(userId).Result;
        var held = _db.UserSkillCertificationAssignments.Where(a => a.UserID == userId).ToList();
        var certificates = _db.SkillCertifications.Where(c => c.UserID == userId).ToDictionary(c => c.CertificationId, c => c.Name);

        var rows = new List<string[]>
        {
            new[] { "Identifier", "First name", "Last name", "Email" }.Concat(definitions.Select(d => d.Name ?? "")).Append("Certifications").ToArray(),
        };
        foreach (var p in people)
            rows.Add(new[] { p.Identifier, p.FirstName, p.LastName, p.Email }
                .Concat(definitions.Select(d => p.Skills.FirstOrDefault(s => s.SkillsetDefinitionId == d.SkillsetDefinitionId)?.Level.ToString() ?? ""))
                .Append(string.Join(", ", held.Where(h => h.UserIdentifier == p.Identifier && certificates.ContainsKey(h.CertificationId))
                    .Select(h => certificates[h.CertificationId]).OrderBy(n => n)))
                .ToArray());

        using var stream = new MemoryStream();
        using (var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
        {
            var workbook = document.AddWorkbookPart();
            workbook.Workbook = new Workbook();
            var sheetPart = workbook.AddNewPart<WorksheetPart>();
            var data = new SheetData();
            foreach (var values in rows)
                data.AppendChild(new Row(values.Select(v => new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v ?? "")) })));
            sheetPart.Worksheet = new Worksheet(data);
            workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheetPart), SheetId = 1, Name = "Skills matrix" }));
            workbook.Workbook.Save();
        }
        return Task.FromResult(stream.ToArray());
    }

    #endregion
}
